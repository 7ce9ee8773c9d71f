namespace BelleRo.ScreenDesigner.Core.Editor
{
    /// <summary>The special editing tool chosen for the screens (the pipe tool draws pipes point by point), one for the whole editor.</summary>
    public sealed class AdvancedEditManager
    {
        private AdvancedEditManager()
        {
        }

        public static AdvancedEditManager Instance { get; } = new AdvancedEditManager();

        /// <summary>The name of the tool chosen ("Pipe"), null when the plain selection tool is in use.</summary>
        public string ToolName { get; set; }
    }
}
