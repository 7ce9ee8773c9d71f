namespace Bellero.Modules.Converters.ViewModels
{
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Practices.Prism.PubSubEvents;

    /// <summary>
    /// Instance of this event is published when a converter is selected.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    public class SelectedConverterChanged : PubSubEvent<ConverterItemViewModel>
    {
    }
}
