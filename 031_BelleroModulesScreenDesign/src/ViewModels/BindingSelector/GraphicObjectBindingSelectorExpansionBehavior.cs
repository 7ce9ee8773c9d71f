/*
 * Keeps a tree view from opening unrelated graphic branches when it brings a newly selected
 * binding target into view. On each selection change, it collects the names of every GraphicObject
 * ancestor of the selected SelectableObject's object. It then passes a filter to the base class's
 * delayed bring-into-view call, together with Delay. Elements bound to non-graphic objects pass
 * the filter, graphic ones pass only when their name was collected, and elements without a
 * SelectableObject context fail.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Bellero.Core.BindingManagement;
using Bellero.UI.Shared.Behaviors;

namespace Bellero.Modules.ScreenDesign.ViewModels.BindingSelector
{
    public class GraphicObjectBindingSelectorExpansionBehavior : TreeViewSelectionExpansionBehavior
    {
        protected override void OnSelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            if(!(sender is TreeView treeView))
                return;

            var currentChildNames = default(HashSet<string>);

            if (e.NewValue is SelectableObject newGraphicObjectBindingTarget)
            {
                currentChildNames = new HashSet<string>();
                for (var parent = newGraphicObjectBindingTarget.Object.Parent; parent != null; parent = parent.Parent)
                {
                    if (parent is Domain.Core.ScreenDesign.GraphicObject)
                        currentChildNames.Add(parent.Name);
                }
            }

            BringToViewCoreDelayed(treeView, e.NewValue, parent =>
            {
                var boundObject = (parent.DataContext as SelectableObject)?.Object;
                if (boundObject == null)
                    return false;

                if (!(boundObject is Domain.Core.ScreenDesign.GraphicObject))
                    return true;

                // Matching is by name only, so two graphic objects sharing a collected name both
                // pass. When the new selection is not a SelectableObject, the set stays null and
                // every graphic element fails.
                return currentChildNames?.Contains(boundObject.Name) == true;
            }, Delay);
        }
    }
}
