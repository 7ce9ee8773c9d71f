/*
 * Plain data holder that pairs a display text with a main-region type name and a toolbar-region
 * type name. The constructor sets all three, and their private setters keep them fixed from
 * outside the class.
 */
namespace Bellero.Infrastructure.Events
{
    public class ViewItem
    {
        #region Constructors and Destructors

        public ViewItem(string typeName, string toolBarName, string displayText)
        {
            this.MainRegionTypeName = typeName;
            this.ToolBarRegionTypeName = toolBarName;
            this.DisplayText = displayText;
        }

        #endregion

        #region Public Properties

        public string DisplayText { get; private set; }

        public string MainRegionTypeName { get; private set; }

        public string ToolBarRegionTypeName { get; private set; }

        #endregion
    }
}
