namespace Domain.Core.TextScripting
{
    /// <summary>
    /// Brings the code of text scripts written by older versions to the current form.
    /// </summary>
    public interface ILegacyTextScriptCodeMigrator
    {

    }
}
