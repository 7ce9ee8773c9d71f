namespace BelleRo.ScreenDesigner.Core.Extensions
{
    /// <summary>
    /// Turns the command name of an undo step (with the name of the element it acts on, if one)
    /// into the text shown in the undo stack.
    /// </summary>
    public interface ICommandNameLocalizationProvider
    {
        string Localize(string commandName, string elementName);
    }
}
