using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Bellero.Utilities;

namespace Bellero.Common.AttachCommandBehavior
{
    /// <summary>
    /// Defines a CommandBehavior binding which connects a dependency object's event to either an ICommand or an Action.
    /// </summary>
    [CoverageExcludeAttribute]

    public class CommandBehaviorBinding : IDisposable
    {
        private Action<object> action;
        private ICommand command;
        private bool disposed;
        private IExecutionStrategy strategy;

        /// <summary>
        /// Gets or sets the Action to invoke
        /// </summary>
        public Action<object> Action
        {
            get => action;
            set
            {
                action = value;
                // Setting Action replaces any command strategy; whichever of Action or Command was
                // assigned last decides what Execute runs.
                strategy = new ActionExecutionStrategy {Behavior = this};
            }
        }

        /// <summary>
        /// Initializes a new instance of the CommandBehaviorBinding class
        /// </summary>
        public CommandBehaviorBinding()
        {
        }

        /// <summary>
        /// Gets or sets the command to invoke.
        /// </summary>
        public ICommand Command
        {
            get => command;
            set
            {
                command = value;
                // Replaces any action strategy; the last of Action or Command to be assigned wins.
                strategy = new CommandExecutionStrategy {Behavior = this};
            }
        }

        /// <summary>
        /// Gets or sets the command's parameter
        /// </summary>
        public object CommandParameter { get; set; }

        /// <summary>
        /// Gets the event which the binding is attached to
        /// </summary>
        public EventInfo Event { get; private set; }

        /// <summary>
        /// Gets the Delegate pointer to the method handling the Event
        /// </summary>
        public Delegate EventHandler { get; private set; }

        /// <summary>
        /// Gets the name of the event which the binding is attached to
        /// </summary>
        public string EventName { get; private set; }

        /// <summary>
        /// Gets the owner of the event to which the binding is attached
        /// </summary>
        public DependencyObject Owner { get; private set; }

        /// <summary>
        /// Binds the event to the binding
        /// </summary>
        /// <param name="owner">The DependencyObject to which this binding is attached</param>
        /// <param name="eventName">The name of the event to which we wish to attach</param>
        public void BindEvent(DependencyObject owner, string eventName)
        {
            EventName = eventName;
            Owner = owner;

            // Only public instance events of the owner's runtime type are found; an unknown name
            // leaves Event null and attaches nothing.
            Event = Owner.GetType()
                         .GetEvent(EventName, BindingFlags.Instance | BindingFlags.Public)
            ;
            if (Event == null)
                return;

            // The generated handler has the event's own delegate type and is bound to this
            // instance, so events with any signature can be hooked.
            EventHandler = EventHandlerGenerator.CreateDelegate(Event.EventHandlerType,
                typeof(CommandBehaviorBinding).GetMethod("Execute", BindingFlags.Instance | BindingFlags.Public),
                this
            );

            Event.AddEventHandler(Owner, EventHandler);
        }

        /// <summary>
        /// Removes the event handler from the owner
        /// </summary>
        public void Dispose()
        {
            // Detaches only once, and only if an event was found; when none was, disposed stays
            // false.
            if (!disposed && Event != null)
            {
                Event.RemoveEventHandler(Owner, EventHandler);
                disposed = true;
            }
        }

        /// <summary>
        /// Executes the strategy associated with this command binding
        /// </summary>
        public void Execute()
        {
            // Events do nothing until CommandParameter is set, nor while neither Action nor
            // Command has been assigned.
            if (CommandParameter == null)
                return;

            if (strategy == null)
                return;
            strategy.Execute(CommandParameter);
        }
    }
}
