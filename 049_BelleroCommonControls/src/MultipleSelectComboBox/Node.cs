using System.ComponentModel;

namespace Bellero.CommonControls.MultipleSelectComboBox
{
    /// <summary>
    /// Node
    /// </summary>
    public class Node : INotifyPropertyChanged
    {
        #region "Fields & Properties"

        /// <summary>
        /// Storing the value to determine whether it is Selected or not
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Storing the Title
        /// </summary>
        private string _title;

        /// <summary>
        /// Storing the Value
        /// </summary>
        private string _value;

        /// <summary>
        /// Property Changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This refers to the Internal Value property of the node
        /// </summary>
        public string InternalValue
        {
            get => _value;
            set
            {
                _value = value;
                NotifyPropertyChanged("InternalValue");
            }
        }

        /// <summary>
        /// This refers to the Is selected property of the node
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // The change is raised even when the value is unchanged, so bound checkboxes and
                // listeners get an event on every assignment.
                NotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// This refers to the Title property of the node
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }

        #endregion

        #region "Constructors"

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="title"></param>
        /// <param name="internalValue"></param>
        public Node(string title, string internalValue)
        {
            // The properties are set through their setters, but no handler can be attached yet, so
            // no notification is seen during construction.
            Title = title;
            InternalValue = internalValue;
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// This method is used to Notify the changed property
        /// </summary>
        /// <param name="propertyName"></param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
