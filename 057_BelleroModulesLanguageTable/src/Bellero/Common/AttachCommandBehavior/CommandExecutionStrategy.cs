using System;
using Bellero.Utilities;

namespace Bellero.Common.AttachCommandBehavior
{
    /// <summary>
    /// Implements a strategy for executing an ICommand.
    /// </summary>
    [CoverageExcludeAttribute]

    public class CommandExecutionStrategy : IExecutionStrategy
    {
        /// <summary>
        /// Gets or sets the behavior associated with this strategy
        /// </summary>
        public CommandBehaviorBinding Behavior { get; set; }

        /// <summary>
        /// Executes the strategy, invoking the command if it can execute
        /// </summary>
        /// <param name="parameter">Any parameter that might be supplied by the event handler</param>
        /// <remarks>
        /// This class does not use the parameter provided by the invocation, all parameters
        /// are provided through a CommandParameter
        /// </remarks>
        public void Execute(object parameter)
        {
            if (Behavior is null)
                throw new InvalidOperationException("Behavior property cannot be null when executing a strategy");

            // The incoming parameter is ignored; the command runs only with a non-null
            // CommandParameter and when CanExecute returns true, otherwise nothing happens.
            if (Behavior.CommandParameter != null && Behavior.Command != null && Behavior.Command.CanExecute(Behavior.CommandParameter))
            {
                Behavior.Command.Execute(Behavior.CommandParameter);
            }
        }
    }
}
