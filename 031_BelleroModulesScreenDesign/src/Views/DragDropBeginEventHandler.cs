namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>Handles the tool chest tree's DragDropBegin event: an item of the tool chest starts to be dragged.</summary>
    public delegate void DragDropBeginEventHandler(object sender, DragDropBeginEventArgs e);
}
