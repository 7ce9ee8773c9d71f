/*
 * Shows the ID of a recipe family, recipe group or recipe as a property value. Data takes the ID
 * from whichever of the three recipe interfaces the inspected object implements, and it ignores
 * writes.
 */
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    public class RecipeIDViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Kept separately so Data can test the inspected object against the recipe interfaces.
        /// </summary>
        private IPropertyObject graphicObj;

        public RecipeIDViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
                                 IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator,
                                 ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer,
                                 IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,
                   propertyMarkerContainer, unityContainer)
        {
            this.graphicObj = graphicObj;
        }

        public override object Data
        {
            get
            {
                // Tested in the order family, group, recipe. The first interface that matches
                // supplies the ID.
                if (graphicObj is IRecipeFamily)
                {
                    return (graphicObj as IRecipeFamily).ID;
                }
                else if (graphicObj is IRecipeGroup)
                {
                    return (graphicObj as IRecipeGroup).ID;
                }
                else if (graphicObj is IRecipe)
                {
                    return (graphicObj as IRecipe).ID;
                }
                // Any other object reports 1.
                return 1;
            }
            // Writes are discarded, so the ID cannot be edited here.
            set { }
        }
    }
}
