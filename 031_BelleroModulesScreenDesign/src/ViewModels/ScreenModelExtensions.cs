namespace Bellero.Modules.ScreenDesign.ViewModels
{
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;

    /// <summary>
    /// This class is for extending the <see cref="IScreenModel"/> class.
    /// </summary>
    internal static class ScreenModelExtensions
    {
        /// <summary>
        /// Extraction of the id of the Model, the safe way
        /// </summary>
        /// <param name="model">The <see cref="IScreenModel"/> model.</param>
        /// <returns>Id.</returns>
        internal static int Id(this IScreenModel model)
        {
            // A null model yields 0 instead of throwing, so callers cannot tell a null model from
            // one whose Id is 0.
            return model?.Id ?? 0;
        }
    }
}
