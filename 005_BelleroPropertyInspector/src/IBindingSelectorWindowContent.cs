namespace Bellero.PropertyInspector
{
    /// <summary>
    /// A binding marker menu entry that supplies the content shown in the selector dialog window.
    /// </summary>
    public interface IBindingSelectorWindowContent
    {
        object SelectorDialogWindowContent { get; }
    }
}
