/*
 * Decides where AvalonDock places tool windows and tells listeners when documents are inserted.
 * For a tool, BeforeInsertAnchorable first tries the container the tool was last in, found by
 * matching ContentId to the tool's Id in the current layout. If that fails, it uses the tool's
 * preferred side, reusing a pane named for that side or creating one in the first panel with the
 * matching orientation. Documents are left to AvalonDock's default placement, with one event
 * raised before insertion and one after. Both tool placement paths set ContentId to the tool's Id,
 * which is what the saved-layout lookup matches on later.
 */
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using Bellero.Main.Events;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace Bellero.Main.Templates
{
    public class LayoutInitializer : ILayoutUpdateStrategy
    {
        /// <summary>
        /// Whether a newly created pane goes before or after the existing children of its panel.
        /// </summary>
        private enum InsertPosition
        {
            Start,
            End
        }

        /// <summary>
        /// Raised from AfterInsertDocument, once AvalonDock has placed the document.
        /// </summary>
        public event EventHandler<DocumentInsertedEventArgs> DocumentInsertedEvent;

        /// <summary>
        /// Raised from BeforeInsertDocument, while the document has no container yet. It uses the
        /// same argument type as the inserted event.
        /// </summary>
        public event EventHandler<DocumentInsertedEventArgs> DocumentInsertingEvent;

        public LayoutInitializer()
        {
        }

        public void AfterInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableShown)
        {
        }

        public void AfterInsertDocument(LayoutRoot layout, LayoutDocument anchorableShown)
        {
            DocumentInsertedEvent?.Invoke(this, new DocumentInsertedEventArgs(anchorableShown));
        }

        public bool BeforeInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableToShow, ILayoutContainer destinationContainer)
        {
            // Only anchorables whose content is a ViewInfo wrapping an ITool view model are placed
            // here. Returning false hands anything else back to AvalonDock's default placement.
            if (!(anchorableToShow?.Content is ViewInfo viewInfo) || !(viewInfo.ViewModel is ITool tool))
            {
                return false;
            }

            // The saved location is tried first. The preferred side is only a fallback, and that
            // path always reports the anchorable as handled.
            var result = AddAnchorableFromTheSavedLayout(layout, anchorableToShow, tool);
            if (!result)
            {
                result = AddAnchorableBasedOnPrefferedLocation(layout, anchorableToShow, tool);
            }

            return result;
        }

        public bool BeforeInsertDocument(LayoutRoot layout, LayoutDocument anchorableToShow, ILayoutContainer destinationContainer)
        {
            DocumentInsertingEvent?.Invoke(this, new DocumentInsertedEventArgs(anchorableToShow));
            // Returning false lets AvalonDock insert the document itself.
            return false;
        }
        
        private static bool AddAnchorableBasedOnPrefferedLocation(LayoutRoot layout, LayoutAnchorable anchorableToShow, ITool tool)
        {
            var location = tool.PreferredLocation;
            var paneName = GetPaneName(location);

            // Panes are matched by Name, so a pane created earlier for the same side is reused
            // rather than duplicated.
            var layoutAnchorablePane = layout.Descendents().OfType<LayoutAnchorablePane>().FirstOrDefault(d => d.Name == paneName);

            if (layoutAnchorablePane == null)
            {
                // Left and Right go at the start or end of a horizontal panel. Bottom goes at the
                // end of a vertical panel.
                layoutAnchorablePane = location switch
                {
                    ToolPaneLocation.Left => CreateAnchorablePane(layout, Orientation.Horizontal, paneName, InsertPosition.Start),
                    ToolPaneLocation.Right => CreateAnchorablePane(layout, Orientation.Horizontal, paneName, InsertPosition.End),
                    ToolPaneLocation.Bottom => CreateAnchorablePane(layout, Orientation.Vertical, paneName, InsertPosition.End),
                    _ => new LayoutAnchorablePane()
                };
            }

            // ContentId ties this anchorable to the tool, so a later call can find it through
            // AddAnchorableFromTheSavedLayout.
            anchorableToShow.ContentId = tool.Id;
            layoutAnchorablePane.Children.Add(anchorableToShow);
            return true;
        }
        
        private bool AddAnchorableFromTheSavedLayout(LayoutRoot layout, LayoutAnchorable anchorableToShow, ITool tool)
        {
            var added = false;
            // Collects every anchorable in the layout whose ContentId equals this tool's Id,
            // paired with its previous container. Entries whose previous container is null are
            // dropped.
            var layoutParents = layout.Descendents()
                .OfType<LayoutAnchorable>()
                .Select(x =>
                {
                    if (x.ContentId != tool.Id)
                    {
                        return null;
                    }

                    // PreviousContainer is read through reflection as a non-public instance
                    // property. If the property is not found, the null-conditional gives null and
                    // the entry is skipped.
                    var container =  typeof(LayoutAnchorable)
                        .GetProperty("PreviousContainer", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty)?
                        .GetValue(x);

                    return container != null ? new Tuple<LayoutAnchorable, object>(x, container) : null;
                })
                .Where(x => x != null);

            // Materialises the query once, so the removal loop and the later lookup see the same
            // entries.
            var layoutParentsList = layoutParents as Tuple<LayoutAnchorable, object>[] ?? layoutParents.ToArray();
            foreach (var x in layoutParentsList)
            {
                // Contains checks only the root's direct children, so only matches held directly
                // by the root are removed.
                if (layout.Children.Contains(x.Item1)) // Remove from previous location
                {
                    layout.RemoveChild(x.Item1);
                }
            }

            // When several anchorables match, the first one in the descendant walk decides the
            // target container.
            var m = layoutParentsList.FirstOrDefault(x => x != null);
            if (m != null)
            {
                added = AddAnchorableToContainer(anchorableToShow, m.Item2, tool);
            }

            return added;
        }

        /// <summary>
        /// Adds the anchorable only to a document pane, anchorable pane or anchor group. For any
        /// other container type it returns false, so BeforeInsertAnchorable falls back to the
        /// preferred side.
        /// </summary>
        private static bool AddAnchorableToContainer(LayoutAnchorable layoutAnchorable, object previousContainer, ITool tool)
        {
            if (previousContainer == null)
            {
                return false;
            }

            var result = true;

            switch (previousContainer)
            {
                case LayoutDocumentPane documentPane:
                    documentPane.Children.Add(layoutAnchorable);
                    break;
                case LayoutAnchorablePane anchorablePane:
                    anchorablePane.Children.Add(layoutAnchorable);
                    break;
                case LayoutAnchorGroup anchorGroup:
                    anchorGroup.Children.Add(layoutAnchorable);
                    break;
                default:
                    result = false;
                    break;
            }

            // ContentId is set even when the container type was not supported.
            layoutAnchorable.ContentId = tool.Id;
            return result;
        }
        
        private static LayoutAnchorablePane CreateAnchorablePane(LayoutRoot layout, Orientation orientation, string paneName, InsertPosition position)
        {
            // First throws if the layout has no panel with the requested orientation.
            var layoutPanel = layout.Descendents().OfType<LayoutPanel>().First(d => d.Orientation == orientation);

            var newLayoutAnchorablePane = new LayoutAnchorablePane
            {
                Name = paneName
            };

            if (position == InsertPosition.Start)
            {
                // Index 0 places the new pane before all existing content of the panel.
                layoutPanel.InsertChildAt(0, newLayoutAnchorablePane);
            }
            else
            {
                layoutPanel.Children.Add(newLayoutAnchorablePane);
            }

            return newLayoutAnchorablePane;
        }

        /// <summary>
        /// These names are also the keys used to find an existing pane for a side.
        /// </summary>
        private static string GetPaneName(ToolPaneLocation location)
        {
            switch (location)
            {
                case ToolPaneLocation.Left:
                    return "LeftPane";

                case ToolPaneLocation.Right:
                    return "RightPane";

                case ToolPaneLocation.Bottom:
                    return "BottomPane";

                default:
                    return string.Empty;
            }
        }
    }
}
