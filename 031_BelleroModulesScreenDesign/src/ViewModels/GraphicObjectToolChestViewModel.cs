/*
 * Builds the graphic-object tool chest from the property-definition folder, keeps item visuals in
 * step with theme and color-set changes, and turns items into drag-drop content for the screen
 * canvas. EnumerateItemsCategorized walks the GraphicObjects folder and yields each usable .png or
 * .propdef file with its subfolder path, which the base class turns into a category tree. Theme
 * and color-set events are dispatched to the UI thread, raise change notifications and then call
 * RefreshVisuals, which hands one pass over all graphic items to a delayed invoker. Dragging and
 * double-clicking both build their payload through CreateDragDropData, which delegates to the
 * drag-drop handler.
 */
using Bellero.Core;
using Bellero.Core.Events;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Helpers;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Prism.Commands;
using BRASANO.Core.GraphicObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public sealed class GraphicObjectToolChestViewModel : ToolChestViewModel
    {
        /// <summary>
        /// Type names skipped during enumeration. The comparison ignores case, so "clipart" is
        /// skipped as well.
        /// </summary>
        private static readonly HashSet<string> ExcludedDefinitions = new(new[] { "ClipArt" }, StringComparer.OrdinalIgnoreCase);
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IAppEnvService _appEnvService;
        private readonly IThemeService _themeService;
        private readonly IColorSetService _colorSetService;
        /// <summary>
        /// Cached name that the SelectedColorSet getter resolves through the service. It changes
        /// only in OnColorSetChanged, not in the setter, so the getter follows the service once the
        /// change event arrives.
        /// </summary>
        private string _selectedColorSetName;
        private readonly ToolChestDragDropHandler _dragDropHandler;
        /// <summary>
        /// Created with 100 and ContextIdle priority. RefreshVisuals queues its pass here instead
        /// of running it inline.
        /// </summary>
        private readonly DelayedMethodInvoker _refreshInvoker = new(100, DispatcherPriority.ContextIdle);
        /// <summary>
        /// Records whether any refresh requested since the last pass came from a theme change. The
        /// delayed pass reads it and then clears it.
        /// </summary>
        private bool _isThemeChanged;

        public IList<string> AvailableThemes => _themeService.AvailableThemes;

        public string SelectedTheme
        {
            get => _themeService.CurrentTheme;
            set => _themeService.CurrentTheme = value;
        }

        public IList<ColorSet> ColorSets { get; }

        public ColorSet SelectedColorSet
        {
            get => _colorSetService.GetColorSetByName(_selectedColorSetName);
            // Writes only the name to the service and rejects null. The cached name and the change
            // notification follow through OnColorSetChanged.
            set => _colorSetService.SelectedColorSetName = (value is null ? throw new ArgumentNullException(nameof(value)) : value.Name);
        }

        public GraphicObjectToolChestViewModel(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
            IDomainServiceProvider provider = uiServiceProvider.Resolve<IDomainServiceProvider>();
            _propertyObjectFactory = provider.GetService<IPropertyObjectFactory>();
            _appEnvService = provider.GetService<IAppEnvService>();
            _themeService = provider.GetService<IThemeService>();
            _colorSetService = provider.GetService<IColorSetService>();
            _dragDropHandler = new ToolChestDragDropHandler(_propertyObjectFactory);
            ColorSets = _colorSetService.ColorSets;
            _selectedColorSetName = _colorSetService.SelectedColorSetName;
            IEventManager eventManager = provider.GetService<IEventManager>();
            eventManager.Subscribe<ThemeChangedEventArgs>(OnThemeChanged);
            eventManager.Subscribe<ColorSetChangedEventArgs>(OnColorSetChanged);
        }

        private void OnColorSetChanged(ColorSetChangedEventArgs e)
        {
            // Updating the cache, notifying and refreshing all run on the UI dispatcher, in that
            // order, so the getter already sees the new name when bindings re-read it.
            System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _selectedColorSetName = e.ColorSetName;
                OnPropertyChanged(nameof(SelectedColorSet));

                // A color-set change only invalidates visuals, unless a theme reset is still
                // pending from an earlier event.
                RefreshVisuals(false);
            });
        }

        private void OnThemeChanged(ThemeChangedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                OnPropertyChanged(nameof(SelectedTheme));

                // Passing true makes the next refresh pass call ResetTheme instead of Invalidate.
                RefreshVisuals(true);
            });
        }

        protected override void OnSelectionChanged()
        {
            // Tells the editor which tool is active. Only a graphic item named "Pipe" sets a tool
            // name, and any other selection sets it to null.
            AdvancedEditManager.Instance.ToolName = GetToolNameFromSelectedItem(SelectedItem);

            base.OnSelectionChanged();
        }

        private static string GetToolNameFromSelectedItem(ToolChestItemBase item)
        {
            if (item is not GraphicVisualToolChestItem graphicToolChestItem)
            {
                return null;
            }

            // The comparison is exact and case-sensitive.
            if (graphicToolChestItem.Name == "Pipe")
            {
                return "Pipe";
            }

            return null;
        }

        protected override object CreateDragDropData(DragDropBeginEventArgs e)
        {
            // Payloads that aren't tool chest elements yield null, and the base DoDragDrop then
            // starts no drag.
            return e.Data is ToolChestElementBase item ? new DragDropContent(CreateDragDropData(item)) : null;
        }

        public IDragDropData CreateDragDropData(ToolChestElementBase element)
        {
            return _dragDropHandler.FromToolChestItem(element);
        }

        /// <summary>
        /// Adds the element to the active screen canvas as if it had been dropped. Nothing happens
        /// for non-elements, for views other than Screen, or when no canvas is active.
        /// </summary>
        protected override async void OnItemDoubleClick(object item)
        {
            if (item is not ToolChestElementBase graphicObject)
            {
                return;
            }
            
            if (ScreenDesignContext.Instance.CurrentView != ScreenDesignComponent.Screen)
            {
                return;
            }

            ScreenCanvas screenCanvas = ScreenDesignContext.Instance.GetActiveScreenCanvas();
            if (screenCanvas is null)
            {
                return;
            }

            await screenCanvas.AddElement(new DragDropContent(CreateDragDropData(graphicObject)));
        }

        private void RefreshVisuals(bool resetTheme)
        {
            // The OR assignment keeps a pending theme reset. Example: a theme change followed by a
            // color-set change before the pass runs still leaves the flag true.
            _isThemeChanged |= resetTheme;
            _refreshInvoker.InvokeDelayed(() =>
            {
                // Categories stays null until the base class has finished loading, so there are no
                // visuals to refresh yet.
                if (Categories is null)
                {
                    return;
                }

                // Flattens the tree by following each category's Children recursively. It then
                // processes only graphic visual items, so clip-art items are skipped.
                Categories.OfType<ToolChestItemBase>()
                    .EnumerateSelfAndDescendants(e => (e as ToolChestCategory)?.Children)
                    .OfType<GraphicVisualToolChestItem>()
                    .DoForAll(ti =>
                    {
                        // Every visual gets ResetHost first, followed by either a theme reset or
                        // an invalidation.
                        ti.Visual?.ResetHost();

                        if (_isThemeChanged)
                        {
                            ti.Visual?.ResetTheme();
                        }
                        else
                        {
                            ti.Visual?.Invalidate();
                        }
                    });

                // Cleared after the pass, so later color-set-only refreshes just invalidate.
                _isThemeChanged = false;
            });
        }

        protected override IEnumerable<(string Key, ToolChestElementBase Value)> EnumerateItemsCategorized()
        {
            // The root is PropertyDefinitionPath\ScreenDesign\GraphicObjects.
            var directory = Path.Combine(_appEnvService.PropertyDefinitionPath, "ScreenDesign", "GraphicObjects");
            if (!Directory.Exists(directory))
            {
                // This method is an iterator, so the exception is raised on the first enumeration.
                // That happens inside the base class's load, not when the method is called.
                throw new DirectoryNotFoundException($"Folder '{directory}' does not exists.");
            }
            foreach (var file in PathHelper.EnumerateFilesOrdered(directory, "*.*", SearchOption.AllDirectories))
            {
                var extension = Path.GetExtension(file);
                // Only .png files (clip art) and .propdef files (graphic object definitions) are
                // used. All other extensions are skipped.
                var isImage = ".png".Equals(extension, StringComparison.OrdinalIgnoreCase);
                if (!isImage &&
                    !".propdef".Equals(extension, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Note: Falls die Datei nummeriert ist, du der Name ohne Nummer übergeben
                var typeName = PathHelper.GetNameAndOrder(Path.GetFileNameWithoutExtension(file)).name;
                var categoryFullName = Path.GetDirectoryName(file);
                // Files lying directly in the root have no category and are skipped, as are
                // excluded type names. Example: root\Valves\Gate.propdef is kept, while
                // root\Gate.propdef is skipped.
                if (directory.Equals(categoryFullName, StringComparison.OrdinalIgnoreCase)
                    || ExcludedDefinitions.Contains(typeName))
                {
                    continue;
                }

                // The settings for each type name decide whether the type appears at all and give
                // its initial size.
                var settings = ObjectSettings.GetSettings(typeName);
                if (!settings.IsToolChestItem)
                {
                    continue;
                }

                var item = CreateToolChestItem(typeName, isImage, file, settings);

                // The category key is the folder path below the root, without the leading
                // separator. Example: a file in root\Valves\Gate gives "Valves\Gate", which the
                // base class splits into nested categories.
                var subdirectory = categoryFullName.Substring(directory.Length + 1);

                yield return (subdirectory, item);
            }
        }

        /// <summary>
        /// Images become clip-art items that point at the file. Definitions become graphic visual
        /// items backed by a GraphicObject from the factory.
        /// </summary>
        private ToolChestElementBase CreateToolChestItem(string typeName, bool isImage, string fileName, ObjectSettings settings)
        {
            ToolChestElementBase item;
            if (isImage)
            {
                item = new ToolChestClipArtItem(typeName) { ImagePath = fileName };
            }
            else
            {
                GraphicObject graphicObject = _propertyObjectFactory.CreatePropertyObject<GraphicObject>(ObjectType.GraphicObject, typeName);

                // An item counts as a container when its type name parses as a LayoutType enum
                // value.
                item = new GraphicVisualToolChestItem(typeName, graphicObject)
                {
                    IsContainer = typeName.TryParseToEnum(out LayoutType _)
                };
            }

            // Note: Anfänglichen Platz fuer jedes Toolchest-Item per Attribut einstellbar machen
            item.DesiredWidth = settings.DesiredWidth;
            // Both kinds of item take their size and stretch from the type's settings.
            item.DesiredHeight = settings.DesiredHeight;
            item.Stretch = settings.ToolChestItemStretch;

            return item;
        }

    }
}
