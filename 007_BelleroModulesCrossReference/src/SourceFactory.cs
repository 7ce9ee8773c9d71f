/*
 * Builds the fixed set of property-marker menu items that serve as the selectable source types in
 * the cross-reference search. The list is created once, in the constructor, and exposed read-only.
 * CrossReferenceModel takes its first entry as the initial selection.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems;

namespace Bellero.Modules.CrossReference
{
    /// <summary>
    /// Gets displayable source type
    /// </summary>
    public class SourceFactory
    {
        public SourceFactory()
        {
            SupportedBindingMarkerMenuItems = GetAllSupportedMarkerMenus();
        }

        public IEnumerable<IPropertyMarkerMenuItem> SupportedBindingMarkerMenuItems { get; }

        /// <summary>
        /// Order matters: the first item, the variable entry, becomes the default source. Each
        /// item's Type text is used as the key into ScopeFactory.
        /// </summary>
        private IEnumerable<IPropertyMarkerMenuItem> GetAllSupportedMarkerMenus()
        {
            return new List<IPropertyMarkerMenuItem>()
            {
                new VariableMenuItemViewModel(),
                new GraphicObjectMenuItemViewModel(),
                new TargetMenuItemViewModel(),
                new AlarmMenuItemViewModel(),
                new RecipeMenuItemViewModel(),
                new LanguageTableTextMenuItemViewModel(),
                new ConverterMenuItemViewModel(),
                new SecurityLevelMenuItemViewModel(),
                new DirectTextMenuItemViewModel()
            };
        }
    }
}
