using System.Collections.ObjectModel;

namespace Bellero.PropertyInspector.ViewModels.TabInfo
{
    /// <summary>
    /// Responsile in holding, First level tab info
    /// </summary>
    public class FirstLevelTabInfo : TabInfo
    {
        private ObservableCollection<SecondLevelTabInfo> children;
        public ObservableCollection<SecondLevelTabInfo> Children
        {
            get { return children; }
            set
            {
                children = value;
                OnPropertyChanged( "Children" );
            }
        }

        /// <summary>
        /// Notification uses the name "ChildTabSelectedItem", not this property's name, so bindings
        /// must listen for that name.
        /// </summary>
        private int childTabSelectedIndex;
        public int ChildTabSelectedIndex
        {
            get { return childTabSelectedIndex; }
            set
            {
                childTabSelectedIndex = value;
                OnPropertyChanged( "ChildTabSelectedItem" );
            }
        }

        /// <summary>
        /// Identifies the super category grouping this tab's children.
        /// </summary>
        public int SuperCategoryID { get; set; }
    }
}
