/*
 * Handles the quick reference search command in the screen designer. CanSearch and Search both
 * resolve the item from the command's screen canvas. The item is either the master screen itself
 * when nothing is selected on it, or the model of the single selected graphic object. Search then
 * publishes QuickReferenceSearchEventArgs with the graphic object key followed by the item name as
 * its text, plus the id of the screen or content being edited.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Bellero.UI.Shared.Events;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.BindingSystem;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal static class QuickReferenceSearchExecutor
    {
        public static void CanSearch(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled only when a search item can be resolved.
            e.CanExecute = GetSearchItem(e) != null;
        }

        /// <summary>
        /// Returns null in several cases: the canvas has no ScreenViewModel or model, a normal
        /// screen has zero or several items selected, or the single selected item is not a graphic
        /// object.
        /// </summary>
        private static PropertyObject GetSearchItem(RoutedEventArgs e)
        {
            var screenCanvas = BelleRo.ScreenDesigner.Core.Extensions.EditorCommands.CommandTargetProvider?.GetScreenCanvas(e);
            var viewmodel = (screenCanvas as FrameworkElement)?.DataContext as ScreenViewModel;
            if (viewmodel == null)
            {
                return null;
            }

            var model = viewmodel.ScreenModel;
            if (model == null)
            {
                return null;
            }

            // ScreenCanvas.SelectedItems is single cardinality for MasterScreen
            if (model.Type == Domain.Core.Common.ObjectType.MasterScreen && screenCanvas.SelectedItems.Count == 0)
            {
                // A master screen with nothing selected searches for the master screen itself.
                return model;
            }

            if (screenCanvas.SelectedItems.Count != 1)
            {
                return null;
            }

            var element = screenCanvas.SelectedItems[0];
            if (!(element is GraphicVisualBase graphicObject))
            {
                return null;
            }

            return graphicObject.Model;
        }

        public static void Search(object sender, ExecutedRoutedEventArgs e)
        {
            var item = GetSearchItem(e);
            if (item == null)
            {
                return;
            }

            // The canvas is looked up again because the resolved item does not carry the view
            // model needed for the ids.
            var screenCanvas = BelleRo.ScreenDesigner.Core.Extensions.EditorCommands.CommandTargetProvider?.GetScreenCanvas(e) as FrameworkElement;
            var viewmodel = screenCanvas?.DataContext as ScreenViewModel;
            if (viewmodel == null)
            {
                return;
            }

            (int screenOrContentId, bool isContent) = GetScreenOrContentId(viewmodel.ScreenModel);
            // The search text is built with invariant culture as key plus item name.
            var searchEventArgs = new QuickReferenceSearchEventArgs
            {
                SearchText = FormattableString.Invariant($"{BindingConstants.GraphicObjectKey}{item.Name}"),
                QuickReferenceSearchSourceType = QuickReferenceSearchSourceType.QuickReferenceSearchSourceTypeScreenDesigner,
                ScreenOrContentId = screenOrContentId,
                IsContent = isContent,
                ScreenUniqueId = viewmodel.ScreenUniqueId,
            };

            // Nothing is published when the context has no event manager.
            ScreenDesignContext.Instance.EventManager?.Publish(searchEventArgs);
        }

        /// <summary>
        /// Screens and contents give their own id, with isContent true only for contents. A master
        /// screen gives its parent's id when its navigation entry has a parent. Anything else
        /// yields (-1, false).
        /// </summary>
        private static (int screenOrContentId, bool isContent) GetScreenOrContentId(PropertyObject model)
        {
            switch (model)
            {
                case Screen screen:
                    return ((int)screen.Id, false);

                case Content content:
                    return ((int)content.Id, true);

                case MasterScreen _:
                    if (ScreenDesignContext.Instance.ScreenDesignService.GetNavigationObject(model.UniqueId) is Domain.Core.ScreenDesign.ScreenInfo screenInfo && screenInfo.Parent != null)
                    {
                        return (screenInfo.Parent.Id, false);
                    }

                    break;
            }

            return (-1, false);
        }
    }
}
