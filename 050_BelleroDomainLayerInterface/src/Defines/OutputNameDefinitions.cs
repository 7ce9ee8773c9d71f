/*
 * Fixed name strings used to compose export output names: lower- and mixed-case entry names, a
 * panel extension, a stop marker and a compiled Lua file name.
 */
namespace Bellero.DomainLayer.Interface.Defines
{
    public static class OutputNameDefinitions
    {
        public const string Application = "application";
        public const string Children = "Children";
        public const string Contents = "Contents";
        public const string External = "external";           
        public const string GraphicalObjects = "GraphicalObjects";
        public const string Ime = "ime";
        public const string Keypad = "Keypad";
        public const string Panel = "panel";
        /// <summary>
        /// Holds the extension without its dot, so joining needs one: Panel + "." + PanelExtension
        /// gives "panel.dat".
        /// </summary>
        public const string PanelExtension = "dat";
        public const string Resource = "Resource";
        public const string Screen = "Screen";
        public const string Screens = "Screens";
        public const string Scripts = "Scripts";
        public const string SDCard = "sd";        
        public const string StopSramInit = "__stop_sram_init__";
        public const string TargetConfigDataLuac = "TargetConfigData.luac";
        public const string USB = "usb";
    }

}
