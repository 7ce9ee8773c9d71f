namespace Bellero.Core.CutCopyPaste
{
    /// <summary>The designer's clipboard for copied objects.</summary>
    public interface IClipboardService
    {
    }
}
