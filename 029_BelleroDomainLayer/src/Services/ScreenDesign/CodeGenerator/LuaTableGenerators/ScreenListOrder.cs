/*
 * Carries per-panel path, depth, id and name that ScreenListGenerator collects, sorts by Level and
 * emits.
 */
namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    internal class ScreenListOrder
    {
        public string FramePath { get; set; } 
        public bool IsMaster { get; set; } 
        public int Level { get; set; }
        public int PanelID { get; set; }
        public string PanelName { get; set; }
    }
}
