using Bellero.Utilities;

namespace Bellero.Common.AttachCommandBehavior
{
    /// <summary>
    /// Implements a strategy for executing an <see cref="Action{object}"/>
    /// </summary>
    [CoverageExcludeAttribute]

    public class ActionExecutionStrategy : IExecutionStrategy
    {
        /// <summary>
        /// Gets or sets a reference to the behavior with which this strategy is associated
        /// </summary>
        public CommandBehaviorBinding Behavior { get; set; }

        /// <summary>
        /// Executes the specified parameter, which is an <see cref="Action{object}"/> to invoke
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            // Behavior and its Action must both be set; the parameter passed in is the binding's
            // CommandParameter.
            Behavior.Action(parameter);
        }
    }
}
