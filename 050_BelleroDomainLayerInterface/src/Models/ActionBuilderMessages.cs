namespace Bellero.DomainLayer.Interface.Models
{
    // What the action builders' dereference interfaces (IActionBuilder.cs) answer.

    /// <summary>
    /// A caution message (ICautionMessageDereference).
    /// </summary>
    public interface ICautionMessage
    {
    }

    /// <summary>
    /// An error message (IErrorMessageDereference).
    /// </summary>
    public interface IErrorMessage
    {
    }

    /// <summary>
    /// A message of the alarm list (IAlarmListMessageDereference).
    /// </summary>
    public interface IAlarmListMessage
    {
    }

    /// <summary>
    /// The caution summary object (IChangeChangeCautionSummaryDereference).
    /// </summary>
    public interface IChangeChangeCautionSummaryObject
    {
    }

    /// <summary>
    /// A summary message (ISummaryMessageDereference).
    /// </summary>
    public interface ISummaryMessage
    {
    }

    /// <summary>
    /// The target language of a language switch (ILanguageSwitchDereference).
    /// </summary>
    public interface ITargetLanguage
    {
    }

    /// <summary>
    /// The localized string of a message (IMessageLocalizable.GetLocalizedString).
    /// </summary>
    public interface ILocalizable
    {
    }

    /// <summary>
    /// The font type property of a message (IMessageLocalizable.GetFontTypeProperty).
    /// </summary>
    public interface IFontProperty
    {
    }

    /// <summary>
    /// The key code of an operation log message (IOperationLogMessage.GetKeyCode).
    /// </summary>
    public interface IKeyCode
    {
    }
}
