/*
 * Declares a row with a read-only ID, an editable Name and details-button visibility.
 */
using System.ComponentModel;

namespace Bellero.Modules.SystemArchitecture.Interfaces
{
    public interface IRowViewModel
    {
        int ID { get; }

        bool IsDetailsButtonVisible { get; set; }

        string Name { get; set; }

        /// <summary>
        /// Matches the PropertyChangedEventHandler signature, so it can be attached to a
        /// PropertyChanged event.
        /// </summary>
        void OnPropertiesPropertyChanged(object sender, PropertyChangedEventArgs e);

        void Dispose();
    }
}
