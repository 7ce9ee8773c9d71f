/*
 * Plain record linking a panel's old navigation and panel ids to its new id, name and folder path.
 */
namespace Bellero.LanreLix.Classes.V30.Model
{
    internal class PanelIdMapping
    {
        public int OldNavigationId { get; set; }
        public int OldPanelId { get; set; }
        public int NewPanelId { get; set; }
        public string PanelName { get; set; }
        public string PanelFolderPath { get; set; }
    }
}
