/*
 * Declares the converter universe view model contract, combining universe tree behaviour, undo
 * support and disposal, and adds one method that rebuilds the universe's data.
 */
namespace Bellero.Modules.Converters.ViewModels
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Bellero.Infrastructure.Universe;
    using BRASANO.MiviTia.Interfaces.Internal;

    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    public interface IConverterUniverseItemViewModel : IUniverseItemViewModel, IUndoable, IDisposable
    {
        /// <summary>
        /// To prepare Universe Data for Converter Universe
        /// </summary>
        void PrepareUniverseData();
    }
}
