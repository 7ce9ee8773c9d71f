namespace BelleRo.ScreenDesigner.Core.Editor
{
    /// <summary>
    /// What an editor extension is given when it is asked to act: the canvas it acts on.
    /// </summary>
    public class EditorContext
    {
        protected EditorContext(ScreenCanvas screenCanvas)
        {
            ScreenCanvas = screenCanvas;
        }

        public ScreenCanvas ScreenCanvas { get; }

        public static EditorContext FromScreen(ScreenCanvas screenCanvas) => new EditorContext(screenCanvas);
    }
}
