namespace Domain.Core.TextScripting
{
    /// <summary>
    /// Checks the code of text scripts.
    /// </summary>
    public interface ITextScriptValidator
    {

    }
}
