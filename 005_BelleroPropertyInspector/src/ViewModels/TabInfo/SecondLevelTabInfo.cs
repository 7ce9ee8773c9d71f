namespace Bellero.PropertyInspector.ViewModels.TabInfo
{
    /// <summary>
    /// Responsible in holding Second level tab info
    /// </summary>
    public class SecondLevelTabInfo : TabInfo
    {
        /// <summary>
        /// Identifies the category shown by this second level tab.
        /// </summary>
        public int CategoryID { get; set; }
    }

}
