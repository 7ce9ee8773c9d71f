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
        /// Notification is raised under this property's name and also under "ChildTabSelectedItem"
        /// for listeners of that name.
        /// </summary>
        private int childTabSelectedIndex;
        public int ChildTabSelectedIndex
        {
            get { return childTabSelectedIndex; }
            set
            {
                childTabSelectedIndex = value;
                OnPropertyChanged( "ChildTabSelectedIndex" );
                OnPropertyChanged( "ChildTabSelectedItem" );
            }
        }

        /// <summary>
        /// Identifies the super category grouping this tab's children.
        /// </summary>
        public int SuperCategoryID { get; set; }
    }
}
