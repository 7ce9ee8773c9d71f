namespace Domain.Core.Common
{
    /// <summary>
    /// The language the designer's own texts are shown in (registered by the start; its users read it through this type).
    /// </summary>
    public interface IApplicationLanguageState
    {

    }
}
