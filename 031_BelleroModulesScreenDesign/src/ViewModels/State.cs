namespace Bellero.Modules.ScreenDesign.ViewModels
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// This class represents the data view model of the on and off
    /// states of a toggle element.
    /// </summary>
    public sealed class State : INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="State"/> class.
        /// </summary>
        /// <param name="name">The state name.</param>
        /// <param name="id">The state id.</param>
        public State(string name, int id)
        {
            Name = name;
            Id = id;
        }

        /// <summary>
        /// The NotifyPropertyChanged event, raised on any change of state.
        /// </summary>
#pragma warning disable SA1201 // Elements should appear in the correct order
        public event PropertyChangedEventHandler PropertyChanged;
#pragma warning restore SA1201 // Elements should appear in the correct order

        /// <summary>
        /// Gets the id of the state.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Gets or sets the name of the state.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Updates the state name when the language is switched.
        /// </summary>
        /// <param name="on">The string used for the On state.</param>
        /// <param name="off">The string used for the Off state.</param>
        /// <param name="state">The value of the State prefix.</param>
        public void UpdateStateNameOnLanguageChange(
            string on,
            string off,
            string state)
        {
            // Id 0 is labelled with the off string and Id 1 with the on string. Any other id,
            // including a negative one, gets just the prefix and number. For example, state
            // "State", on "On", off "Off" gives "State 0 (Off)", "State 1 (On)" and "State 2".
            switch (Id)
            {
                case 0:
                    // Invariant formatting keeps the number in the name from following the current
                    // culture, which changes on a language switch.
                    Name = FormattableString.Invariant($"{state} 0 ({off})");
                    break;
                case 1:
                    Name = FormattableString.Invariant($"{state} 1 ({on})");
                    break;
                default:
                    Name = FormattableString.Invariant($"{state} {Id}");
                    break;
            }

            // Raised only after the switch has set Name, so listeners read the new text. The plain
            // setter of Name raises no event, so the constructor and direct assignments do not
            // notify.
            NotifyPropertyChanged(nameof(Name));
        }

        /// <summary>
        /// This is the event callback on a change of a model property.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
