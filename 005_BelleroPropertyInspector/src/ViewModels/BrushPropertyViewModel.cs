/*
 * Presents a property whose value is a brush or a color as a tree of child view models, one for
 * each child of the value, and keeps that tree in step with the model. The constructor subscribes
 * to color-set changes, builds Items from the value's children through BuildItems, then filters
 * them into DisplayItems with displayItemsConditions, so only the fields used by the current brush
 * type are shown. Color children are nested BrushPropertyViewModel instances; their color events
 * rise through OnColorChanged to the nearest instance with no ColorChangedEventHandler subscriber,
 * which writes the values through PushUndoStack as one undoable command. Model changes reach
 * OnPropertyChanged and are compared with cacheValue, a disposable clone of the last value seen,
 * and a change of brush type rebuilds every child. DisplayBrush and DisplayBrushLabel supply the
 * preview brush and the "none" label for the collapsed row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Bellero.CommonControls;
using Bellero.CommonControls.ColorControls;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Constants;
using Constants = Bellero.Infrastructure.Constants;
using PropertyTypeNames = Bellero.DomainLayer.Services.ScreenDesign.PropertyTypeNames;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Events;
using Bellero.PropertyInspector.Interface;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Extensions;
using Rect = System.Windows.Rect;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// BrushPropertyViewModel is used to reperesnet any property with "Brush" type.
    /// </summary>
    public sealed class BrushPropertyViewModel : AbstractPropertyViewModel, IPropertyViewModelCollection, IUpdatableBindingInfo
    {
        /// <summary>
        /// Maps a property type name, then an integer brush type or color selector type, to the
        /// child names shown for that type. A null value means show the item in Items with that
        /// Name. A nested dictionary means descend into that item's own items, which happens only
        /// when the item is a BrushPropertyViewModel, and apply the nested map there. For example a
        /// Solid brush shows Type, then the Value and Transparency rows of its Color child.
        /// BuildDisplaylableItems indexes this table directly, so a property type or brush type
        /// with no entry throws KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<string, IDictionary<int, IDictionary<string, object>>>
            displayItemsConditions =
                new Dictionary<string, IDictionary<int, IDictionary<string, object>>>
                {
                    {
                        PropertyTypeNames.Brush,
                        new Dictionary<int, IDictionary<string, object>>
                        {
                            {
                                (int) BrushType.None,
                                new Dictionary<string, object>
                                {
                                    {PropertyNames.Type, null}
                                }
                            },
                            {
                                (int) BrushType.Solid,
                                new Dictionary<string, object>
                                {
                                    {PropertyNames.Type, null},
                                    {
                                        PropertyNames.Color, new Dictionary<string, object>
                                        {
                                            {PropertyNames.Value, null},
                                            {PropertyNames.Transparency, null}
                                        }
                                    }
                                }
                            },
                            {
                                (int) BrushType.Pattern,
                                new Dictionary<string, object>
                                {
                                    {PropertyNames.Type, null},
                                    {PropertyNames.Pattern, null},
                                    {
                                        PropertyNames.ForeColor, new Dictionary<string, object>
                                        {
                                            {PropertyNames.Value, null},
                                            {PropertyNames.Transparency, null}
                                        }
                                    },
                                    {
                                        PropertyNames.BackColor, new Dictionary<string, object>
                                        {
                                            {PropertyNames.Value, null},
                                            {PropertyNames.Transparency, null}
                                        }
                                    }
                                }
                            },
                            {
                                (int) BrushType.PenPattern,
                                new Dictionary<string, object>
                                {
                                    {PropertyNames.Type, null},
                                    {PropertyNames.Pattern, null},
                                    {
                                        PropertyNames.ForeColor, new Dictionary<string, object>
                                        {
                                            {PropertyNames.Value, null},
                                            {PropertyNames.Transparency, null}
                                        }
                                    },
                                    {
                                        PropertyNames.BackColor, new Dictionary<string, object>
                                        {
                                            {PropertyNames.Value, null},
                                            {PropertyNames.Transparency, null}
                                        }
                                    }
                                }
                            },
                            {
                                (int) BrushType.Blink,
                                new Dictionary<string, object>
                                {
                                    {PropertyNames.Type, null},
                                    {PropertyNames.Speed, null},
                                    {
                                        PropertyNames.Color1, new Dictionary<string, object>
                                        {
                                            {PropertyNames.Value, null},
                                            {PropertyNames.Transparency, null}
                                        }
                                    },
                                    {
                                        PropertyNames.Color2, new Dictionary<string, object>
                                        {
                                            {PropertyNames.Value, null},
                                            {PropertyNames.Transparency, null}
                                        }
                                    }
                                }
                            },
                            {
                                (int) BrushType.LinearGradient,
                                new Dictionary<string, object>
                                {
                                    {PropertyNames.Type, null},
                                    {PropertyNames.Angle, null},
                                    {PropertyNames.ColorStops, null}
                                }
                            },
                            {
                                (int)BrushType.RadialGradient,
                                new Dictionary<string, object>
                                {
                                    {PropertyNames.Type, null},
                                    {HVCenterSelectorPropertyName, null},
                                    {PropertyNames.HorizontalCenter, null},
                                    {PropertyNames.VerticalCenter, null},
                                    {PropertyNames.ColorStops, null}
                                }
                            }
                        }
                    },
                    {
                        PropertyTypeNames.Color,
                        new Dictionary<int, IDictionary<string, object>>
                        {
                            {
                                (int) ColorSelectorType.ID,
                                new Dictionary<string, object>
                                {
                                    {PropertyNames.Value, null},
                                    {PropertyNames.Transparency, null}
                                }
                            }
                        }
                    }
                };

        /// <summary>
        /// Key in the radial-gradient entry of displayItemsConditions. ExtractDisplayItems shows
        /// the item in Items whose Name equals this string, so the combined center selector appears
        /// in DisplayItems only if its Name matches this value.
        /// </summary>
        public const string HVCenterSelectorPropertyName = "HVCenterSelector";
        /// <summary>
        /// Static, so every instance shares one value. BuildBrushTypeViewModel overwrites it with
        /// the type of whichever brush's Type editor was built most recently.
        /// UpdateBindDataBasedOnBrushType and UpdateBindingBasedOnBrushType read that shared value
        /// rather than this instance's own brush.
        /// </summary>
        private static BrushType BrushTypeSelected;
        /// <summary>
        /// Public delegate field. A parent BrushPropertyViewModel adds its OnColorChanged here in
        /// BuildColorViewModel. While it is non-null, OnColorChanged forwards color events upward
        /// instead of writing them to the model itself.
        /// </summary>
        public ColorElementChangedEventHandler ColorChangedEventHandler;
        /// <summary>
        /// Kept so Dispose can resolve IColorSetManager again to unsubscribe, and so every child
        /// view model built here receives the same container.
        /// </summary>
        private readonly IUnityContainer _iocContainer;
        /// <summary>
        /// Clone of the last value seen, owned by this instance and disposed whenever it is
        /// replaced or in Dispose. OnPropertyChanged compares the live value with it to detect real
        /// changes and to detect a change of brush type. It stays null when the constructor sees a
        /// null value or the clone is not a BrushValue, and OnPropertyChanged then ignores every
        /// notification.
        /// </summary>
        private BrushValue cacheValue;
        /// <summary>
        /// Subset of items chosen by displayItemsConditions for the current brush type. It can
        /// include grandchildren taken from nested color view models. The entries are the same
        /// instances held in the items trees, added by reference.
        /// </summary>
        private ObservableCollection<AbstractPropertyViewModel> displayItems;
        private bool isBindingChildren;
        /// <summary>
        /// One view model per child of the property value, plus an HV center selector for radial
        /// gradients. BuildItems refills it; callers dispose the old entries first.
        /// </summary>
        private ObservableCollection<AbstractPropertyViewModel> items;
        /// <summary>
        /// True while this instance is writing to the model itself, in OnMemberPropertyChanged and
        /// in the self-handled branch of OnColorChanged. UpdateItems returns early while it is set,
        /// so the model notification caused by that write does not dispose and rebuild the very
        /// items that raised it.
        /// </summary>
        private bool updateFromViewModelToModel;

        /// <summary>
        /// Maps a child property name to the resource key placed in that child's
        /// PropertyResourceKey. A child whose name is not in the map gets an empty key.
        /// </summary>
        private Dictionary<string, string> brushPropertyNameResourceKeyMap;
        /// <summary>
        /// Construct the <see cref="BrushPropertyViewModel" /> object.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="undoGroup">The undo group.</param>
        /// <param name="graphicObj">The graphic object.</param>
        /// <param name="propertyMarkerContainer">PropertyMarker container svc</param>
        /// <param name="unityContainer"> Unity ioc container</param>
        /// <param name="rootMetadata">The bool property viewmodel rootMetadata.</param>
        public BrushPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
            IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, 
            IUnityContainer unityContainer, PropertyInspectorMetadata rootMetadata)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            //register for collorset chane change event
            this._iocContainer = unityContainer;
            // The null-conditional call means a null container skips the subscription entirely.
            // Dispose resolves the manager again to remove the handler.
            var colorSetManager = _iocContainer?.Resolve<IColorSetManager>();
            if (colorSetManager != null)
            {
                // A color-set change can change how ID-based colors look without changing the
                // value, so OnColorSetChanged refreshes the previews and pushes the current color
                // to its subscribers.
                colorSetManager.ColorSetChanged += OnColorSetChanged;
            }

            // Both collections exist even when the value is null, so bindings see empty lists
            // instead of null. BuildItems clears and fills them later.
            items = new ObservableCollection<AbstractPropertyViewModel>();
            displayItems = new ObservableCollection<AbstractPropertyViewModel>();

            // Must be filled before BuildItems runs, because every Build*ViewModel method reads
            // resource keys from this map.
            brushPropertyNameResourceKeyMap = GetBrushPropertyResourceKeys();

            // With a null value no children are built and cacheValue stays null, so
            // OnPropertyChanged ignores all later notifications for this instance, even if a value
            // appears afterwards.
            if (property?.Value != null)
            {
                // rootMetadata is passed explicitly because this instance's own UIMetadata has not
                // been assigned yet. Callers such as BuildColorViewModel assign UIMetadata after
                // construction, and the setter rebuilds only if BrushPresentationController
                // differs from the previous one.
                BuildItems(rootMetadata);

                //because the changes in childs will be seems to notify as one of "Items" changed
                //here the Items attach childPropertyChanged event, notification will transfer to its parent viewmodel
                items.AttachPropertyChanged(OnMemberPropertyChanged);
                // The cache is taken after the items are built, so the first model notification
                // has a value to compare against.
                UpdateCacheValue(property.Value);
            }

            UpdateBindingState();
        }

        /// <summary>
        /// Created once per instance. Every child builder reads it through ContainsKey and then the
        /// indexer.
        /// </summary>
        private Dictionary<string, string> GetBrushPropertyResourceKeys() =>
        new Dictionary<string, string>
        {
            { PropertyNames.Type, "BRUSH_TYPE" },
            { PropertyNames.Speed, "BRUSH_SPEED " },
            { PropertyNames.Color, "BRUSH_COLOR" },
            { PropertyNames.Color1, "BRUSH_COLOR1" },
            { PropertyNames.Color2, "BRUSH_COLOR2" },
            { PropertyNames.ForeColor, "BRUSH_FORECOLOR" },
            { PropertyNames.BackColor, "BRUSH_BACKCOLOR" },
            { PropertyNames.Value, "BRUSH_VALUE" },
            { PropertyNames.Transparency, "BRUSH_TRANSPARENCY" },
            { PropertyNames.Pattern, "BRUSH_PATTERN" },
            { PropertyNames.Angle, "BRUSH_ANGLE" },
            { PropertyNames.HorizontalCenter, "BRUSH_HCENTER" },
            { PropertyNames.VerticalCenter, "BRUSH_VCENTER" },
            { PropertyNames.ColorStops, "BRUSH_COLORSTOPS"}
        };

        /// <summary>
        /// Parses the BrushPresentationController metadata string. Tokens are separated by commas.
        /// The first token that contains '|' lists the allowed brush types by localization key, and
        /// every other token is a controller name. Example:
        /// "SkipBrushType,None|Solid,PenPatternSelection" gives the controllers SkipBrushType and
        /// PenPatternSelection and the brush types None and Solid.
        /// </summary>
        public class BrushControllerParser
        {
            private const char brushtype_separator = '|';
            private const char controller_separator = ',';

            private IEnumerable<string> brushTypes;
            private IEnumerable<string> controllers;

            /// <summary>
            /// Maps each token to the first BrushHelper.BrushTypeItems entry with that
            /// LocalizationKey, so an unknown token yields a null element rather than being
            /// dropped. It is null when no '|' token was found or Parse never succeeded, and
            /// BuildBrushTypeViewModel treats null as "offer every type".
            /// </summary>
            public IEnumerable<IEnumValueItem> ParsedBrushTypes => brushTypes?.Select(x => BrushHelper.BrushTypeItems.FirstOrDefault(y => y.LocalizationKey == x));

            /// <summary>
            /// Returns an empty sequence instead of null before a successful Parse, so callers can
            /// query it without a check.
            /// </summary>
            public IEnumerable<string> ParsedControllers => controllers?? Enumerable.Empty<string>();

            /// <summary>
            /// Returns the first of the two pattern controllers found and falls back to
            /// BrushPatternSelection. BuildPatternViewModel uses the result as the pattern editor's
            /// PresentationType.
            /// </summary>
            public string ParsedPatternSelection =>
                    ParsedControllers.FirstOrDefault(x => x.Equals("BrushPatternSelection") || x.Equals("PenPatternSelection")) ?? "BrushPatternSelection";

            /// <summary>
            /// Returns false and keeps earlier results for null, empty or whitespace input.
            /// Otherwise it replaces both results and returns true.
            /// </summary>
            public bool Parse(string brushControllerTypes)
            {
                if (string.IsNullOrWhiteSpace(brushControllerTypes))
                {
                    return false;
                }

                var splitControllers = brushControllerTypes.Split(controller_separator);

                // Controller tokens are trimmed because callers compare them ordinally with exact
                // names, so a space after a comma still matches.
                controllers = splitControllers.Where(x => !x.Contains(brushtype_separator)).Select(x => x.TrimStart().TrimEnd());
                // Only the first token that contains '|' counts. Its parts are not trimmed, unlike
                // the controller tokens.
                brushTypes = splitControllers.FirstOrDefault(x => x.Contains(brushtype_separator))?.Split(brushtype_separator);
                return true;
            }
        }

        /// <summary>
        /// Preview brush for the collapsed row. With BrushPatternSelection it returns the ForeBrush
        /// of a logical-off clone; with PenPatternSelection it draws dashed lines. Otherwise it
        /// returns the value's own ForeBrush. A null or non-brush value previews as transparent.
        /// </summary>
        public Brush DisplayBrush
        {
            get
            {
                if (Property?.Value is BrushValue brushValue)
                {
                    var brushControllerParser = new BrushControllerParser();
                    // Parsed again on every read. A missing controller string only leaves
                    // ParsedControllers empty, which selects the default branch.
                    brushControllerParser.Parse(UIMetadata.BrushPresentationController);

                    if (brushControllerParser.ParsedControllers.Where(x => string.Compare(x, "BrushPatternSelection", StringComparison.Ordinal) == 0).Count() > 0)
                    {
                        //brush options receieved
                        var value = brushValue.Clone() as BrushValue;
                        // Works on a clone so UpdateLogical does not alter the live value. The
                        // ForeBrush is read before the clone is disposed.
                        value.UpdateLogical(false);
                        var brush = value.ForeBrush;
                        value.Dispose();
                        return brush;
                    }

                    // Reached only when BrushPatternSelection is absent, so that controller wins
                    // if both are listed.
                    if (brushControllerParser.ParsedControllers.Where(x => string.Compare(x, "PenPatternSelection", StringComparison.Ordinal) == 0).Count() > 0)
                    {
                        //relative to the viewbox
                        return PenPatternBrush();
                    }
                    //default return the ForeBrush
                    return brushValue.ForeBrush;
                }
                // Transparent rather than null, so the bound preview always receives a brush.
                return new SolidColorBrush(Colors.Transparent);
            }
        }

        /// <summary>
        /// Draws two overlaid 30-unit horizontal dashed lines, the back pattern under the fore
        /// pattern, in a thin band across the target. The viewport covers 5% to 95% of the width
        /// and 45% to 55% of the height of the bounding box, without tiling. Only DisplayBrush
        /// calls it, after checking that the value is a BrushValue.
        /// </summary>
        private Brush PenPatternBrush()
        {
            Brush returnVal = new DrawingBrush
            {
                Viewport = new Rect(0.05, 0.45, 0.9, 0.1),
                ViewportUnits = BrushMappingMode.RelativeToBoundingBox,
                TileMode = TileMode.None,
            };

            // Cloned so UpdateLogical(false) does not touch the live value; the clone is disposed
            // before returning.
            var value = Property?.Value?.Clone() as BrushValue;
            value.UpdateLogical(false);

            Brush foreBrush = value.ForeBrush;

            // Starts as the same ForeBrush as the fore line. It is replaced below only when the
            // ForeBrush is a DrawingBrush over a DrawingGroup.
            Brush backBrush = value.ForeBrush;

            // When ForeBrush is a DrawingBrush over a DrawingGroup, child 1 supplies the fore
            // color and child 0 the back color. The group needs at least two children for these
            // indexes.
            if ((foreBrush as DrawingBrush) != null) {
                var drawingGroup = (foreBrush as DrawingBrush).Drawing as DrawingGroup;
                if (drawingGroup != null) {
                    var foreground = (drawingGroup.Children[1] as GeometryDrawing);
                    if (foreground != null) {
                        foreBrush = (foreground.Brush as SolidColorBrush);
                    }
                    var background = (drawingGroup.Children[0] as GeometryDrawing);

                    if (background != null) {
                        backBrush = (background.Brush as SolidColorBrush);
                    }
                }
            }
            // A thickness of 1 and flat dash caps keep each dash exactly as long as the pattern
            // defines it, with no cap extending the dash.
            Pen pen01 = new Pen(foreBrush, 1)
            {
                DashCap = PenLineCap.Flat,
                DashStyle = value.ForePattern
            };
            var line01 = new LineGeometry(new System.Windows.Point(0, 0), new System.Windows.Point(30, 0));
            Pen pen02 = new Pen(backBrush, 1)
            {
                DashCap = PenLineCap.Flat,
                DashStyle = value.BackPattern
            };
            var line02 = new LineGeometry(new System.Windows.Point(0, 0), new System.Windows.Point(30, 0));
            var geoDraw01 = new GeometryDrawing(null, pen01, line01);
            var geoDraw02 = new GeometryDrawing(null, pen02, line02);
            var drawArray = new DrawingGroup();
            // The back line is added first so the fore line is drawn over it.
            drawArray.Children.Add(geoDraw02);
            drawArray.Children.Add(geoDraw01);

            (returnVal as DrawingBrush).Drawing = drawArray;

            value.Dispose();

            return returnVal;
        }

        /// <summary>
        /// Returns the localized PI_NONE text only when the brush type is None, and an empty string
        /// for every other type and for non-brush values.
        /// </summary>
        public string DisplayBrushLabel
        {
            get
            {
                if (Property?.Value is BrushValue brushValue)
                {
                    return brushValue.Type == (int)BrushType.None ? LocExtension.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + "PI_NONE", null, null) : string.Empty;
                }
                return string.Empty;
            }
        }

        public ObservableCollection<AbstractPropertyViewModel> DisplayItems
        {
            get => displayItems;
            set => SetProperty(ref displayItems, value);
        }

        public override bool IsBindingChildren
        {
            get => isBindingChildren;
            set => SetProperty(ref isBindingChildren, value);
        }

        /// <summary>
        /// Computed on each read with no change notification of its own.
        /// </summary>
        public bool IsVisible => Property != null && Property.Value != null;

        public ObservableCollection<AbstractPropertyViewModel> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public string LastChangedFavorite { get; set; }

        /// <summary>
        /// Multicast delegate that sends a new ColorElement to child view models implementing
        /// IOnColorChanged; BuildChildItemsForBrush attaches them.
        /// ColorTransparencyPropertyViewModel handlers are removed from it before their items are
        /// disposed.
        /// </summary>
        private Action<ColorElement> NotifyColorChanged { get; set; }

        /// <summary>
        /// Rebuilds the children only when BrushPresentationController changes, compared without
        /// regard to case, because that string decides which brush types, which pattern editor and
        /// whether the Type row appear. Old items are detached and disposed first. Transparency
        /// editors are removed from NotifyColorChanged so disposed items receive no further color
        /// pushes.
        /// </summary>
        public override PropertyInspectorMetadata UIMetadata
        {
            get => base.UIMetadata;
            set
            {
                // Read before the base setter replaces the metadata, so the comparison below uses
                // the old controller string.
                var preControllersNames = UIMetadata?.BrushPresentationController;

                base.UIMetadata = value;

                if (!String.Equals(preControllersNames, UIMetadata.BrushPresentationController, StringComparison.OrdinalIgnoreCase))
                {
                    items?.DetachPropertyChanged(OnMemberPropertyChanged);
                    foreach (var item in items.OfType<IDisposable>())
                    {
                        if (item is ColorTransparencyPropertyViewModel colorTransparencyPropertyViewModel)
                        {
                            NotifyColorChanged -= colorTransparencyPropertyViewModel.OnColorChanged;
                        }
                        item.Dispose();
                    }

                    // Built from the new metadata. BuildItems also recomputes DisplayItems, so
                    // both lists match the new controllers.
                    BuildItems(UIMetadata);
                    items.AttachPropertyChanged(OnMemberPropertyChanged);
                }
            }
        }

        /// <summary>
        /// Copies the binding source and target flags into this instance's metadata, then passes
        /// that metadata, not bindingInfo, to every child that accepts binding info, so the whole
        /// subtree ends with the same flags. Does nothing if either argument is null.
        /// </summary>
        public void UpdateBindingInfo(SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo.IBindingInfo bindingInfo)
        {
            if (UIMetadata != null && bindingInfo != null)
            {
                UIMetadata.IsBindingTarget = bindingInfo.IsBindingTarget;
                UIMetadata.IsBindingSource = bindingInfo.IsBindingSource;
                Items?.OfType<IUpdatableBindingInfo>().ForEach(x => x.UpdateBindingInfo(UIMetadata));
            }
        }

        /// <summary>
        /// Property "Value" which extract from the <see cref="BrushPropertyViewModel"/> node and delegates "IPropertyValue Value" the corresponding underlying
        /// VisualProperty object.
        /// </summary>
        public override IPropertyValue Value
        {
            // Reads through to the underlying property; there is no separate copy.
            get => Property.Value;
            set
            {
                // UpdatePropertyAndValue receives the new value before it is stored on the
                // property. OnPropertyModified then reports the change under the property's own
                // name.
                UpdatePropertyAndValue(value);

                Property.Value = value;
                OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
            }
        }

        /// <summary>
        /// Removes the color-set handler and member change handlers. It unlinks nested
        /// BrushPropertyViewModel children and IOnColorChanged subscribers, then disposes the
        /// children and the cached clone. Both collections are set to null afterwards, which
        /// UpdateItemsOnLanguageChange checks for.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                var colorSetManager = _iocContainer?.Resolve<IColorSetManager>();
                if (colorSetManager != null)
                {
                    colorSetManager.ColorSetChanged -= OnColorSetChanged;
                }

                // DisplayItems holds references to items from Items or from nested children, so
                // its handlers are detached and its entries are unlinked here as well.
                if (displayItems != null)
                {
                    displayItems.DetachPropertyChanged(OnMemberPropertyChanged);
                    foreach (var item in displayItems.OfType<IDisposable>())
                    {
                        if (item is BrushPropertyViewModel brushViewModel)
                        {
                            brushViewModel.ColorChangedEventHandler -= OnColorChanged;
                        }

                        if (item is IOnColorChanged)
                        {
                            DetachColorChanged((IOnColorChanged)item);
                        }
                        item.Dispose();
                    }
                    displayItems = null;
                }

                if (items != null)
                {
                    items.DetachPropertyChanged(OnMemberPropertyChanged);
                    foreach (var item in items.OfType<IDisposable>())
                    {
                        if (item is BrushPropertyViewModel brushViewModel)
                        {
                            brushViewModel.ColorChangedEventHandler -= OnColorChanged;
                        }
                        if (item is IOnColorChanged)
                        {
                            DetachColorChanged((IOnColorChanged)item);
                        }
                        item.Dispose();
                    }
                    items = null;
                }

                // The cached clone belongs to this instance and is released here.
                if (cacheValue != null)
                {
                    cacheValue.Dispose();
                    cacheValue = null;
                }
            }
        }

        /// <summary>
        /// Acts only on a cached brush value, and only when the live value differs from the cache.
        /// Order matters: items are updated first, then the binding state, then the cache is
        /// replaced so the next notification compares against this value. After the base handler
        /// runs, a change to Border.Type, Fill.Type or TextColor.Type also clears bindings that the
        /// new brush type cannot keep.
        /// </summary>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // cacheValue is null when construction saw no value or the clone was not a BrushValue.
            // A value whose IsBrush is false is also ignored.
            if (cacheValue == null || !cacheValue.IsBrush)
            {
                return;
            }

            var value = (BrushValue)Property.Value;
            if (!value.Equals(this.cacheValue))
            {
                // Each Type value is read from the children of the cache and of the live value, so
                // the two brush types can be compared.
                var preType = this.cacheValue.Children?.FirstOrDefault(x => x.Name.Equals(PropertyNames.Type))?.Value;
                var newType = value.Children?.FirstOrDefault(x => x.Name.Equals(PropertyNames.Type))?.Value;

                // For example, switching a fill from Solid to LinearGradient makes the two types
                // differ, so rebuild is true. Changing only a color leaves them equal and keeps
                // the existing items. A missing Type on the new value never triggers a rebuild.
                var rebuild = (newType != null && !Equals(newType, preType));

                UpdateItems(rebuild);
                UpdateBindingState();
                UpdateCacheValue(value);

                base.OnPropertyChanged(sender, e);

                // ActualPropertyName carries the dotted path of the changed property, such as
                // Fill.Type.
                var name = (e as PropertyChangedWithNameEventArgs).ActualPropertyName;

                if (name.Equals("Border.Type") || name.Equals("Fill.Type") || name.Equals("TextColor.Type"))
                {
                    UpdateBindingBasedOnBrushType();
                }
            }
        }

        private void AttachColorChanged(IOnColorChanged subscriber)
        {
            NotifyColorChanged += subscriber.OnColorChanged;
        }

        /// <summary>
        /// Angle child shown as a rotate selector that cannot be bound. rootMetadata is not used.
        /// </summary>
        private AbstractPropertyViewModel BuildAngleViewModel(IProperty property, PropertyInspectorMetadata rootMetadata)
        {
            var resourceKey = brushPropertyNameResourceKeyMap.ContainsKey(property.Name)
                                  ? brushPropertyNameResourceKeyMap[property.Name]
                                  : string.Empty;
            var viewModel = new BrushItemPropertyViewModel(property, UndoGroup, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, _iocContainer)
            {
                UIMetadata = new PropertyInspectorMetadata
                {
                    PresentationType = "RotateSelection",

                    IsBindingSource = false,
                    IsBindingTarget = false,

                    PropertyResourceKey = resourceKey
                }
            };
            return viewModel;
        }

        /// <summary>
        /// Builds the Type drop-down. It records the current brush type in the static
        /// BrushTypeSelected, which the Value and Transparency builders that run afterwards read to
        /// decide bindability. The Type row is limited to reset and constant binding, so
        /// ClearBindingInfoForNonBindableProperties also clears it.
        /// </summary>
        private AbstractPropertyViewModel BuildBrushTypeViewModel(IProperty property, PropertyInspectorMetadata rootMetadata)
        {
            var brushControllerParser = new BrushControllerParser();
            if (rootMetadata != null)
            {
                brushControllerParser.Parse(rootMetadata.BrushPresentationController);
            }
            var resourceKey = brushPropertyNameResourceKeyMap.ContainsKey(property.Name) ? brushPropertyNameResourceKeyMap[property.Name] : string.Empty;
             // The Type child's value must be an IValueContainer whose Data is the brush type as
             // an integer.
             BrushTypeSelected = (BrushType)(int)((property.Value as IValueContainer).Data);
            // Refreshes the localized text of the shared BrushTypeItems each time a Type editor is
            // built, so the drop-down uses the current language.
            foreach (var item in BrushHelper.BrushTypeItems)
            {
                item.UpdateEnumItemsOnLocaleChange();
            }
            // Without metadata, or without a '|' list in the controller string, every brush type
            // is offered; otherwise only the listed types are. UpdateParent lets the editor
            // replace this instance's Property with a new parent property.
            var viewModel = new EnumPropertyViewModel(property, UndoGroup, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, _iocContainer, rootMetadata == null || brushControllerParser.ParsedBrushTypes == null ? BrushHelper.BrushTypeItems : brushControllerParser.ParsedBrushTypes)
            {
                UIMetadata = new PropertyInspectorMetadata
                {
                    PresentationType = "Enum",
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,

                    PropertyResourceKey = resourceKey
                },
                UpdateParent = (parentProperty) => Property = parentProperty
            };
            return viewModel;
        }

        /// <summary>
        /// Chooses the builder by the child's name. The table is created on every call, so each
        /// entry captures the current child. An unknown name falls back to the generic factory,
        /// with only a resource key in its metadata. Every result is hooked to
        /// UIMetadata_PropertyChanged and, if it implements IOnColorChanged, to NotifyColorChanged.
        /// </summary>
        private AbstractPropertyViewModel BuildChildItemsForBrush(IProperty property, PropertyInspectorMetadata rootMetadata)
        {
            // Color, Color1, Color2, ForeColor and BackColor all map to BuildColorViewModel, so
            // each one becomes a nested BrushPropertyViewModel.
            var actualFunctions = new Dictionary<string, Func<AbstractPropertyViewModel>>();
            actualFunctions.Add(PropertyNames.Type, () => BuildBrushTypeViewModel(property, rootMetadata));
            actualFunctions.Add(PropertyNames.Speed, () => BuildSpeedViewModel(property, rootMetadata));
            actualFunctions.Add(PropertyNames.Color, () => BuildColorViewModel(property, rootMetadata));
            actualFunctions.Add(PropertyNames.Color1, () => BuildColorViewModel(property, rootMetadata));
            actualFunctions.Add(PropertyNames.Color2, () => BuildColorViewModel(property, rootMetadata));
            actualFunctions.Add(PropertyNames.ForeColor, () => BuildColorViewModel(property, rootMetadata));
            actualFunctions.Add(PropertyNames.BackColor, () => BuildColorViewModel(property, rootMetadata));
            actualFunctions.Add(PropertyNames.Value, () => BuildValueViewModel(property, rootMetadata));
            actualFunctions.Add(PropertyNames.Transparency, () => BuildTransparencyViewModel(property, rootMetadata));
            actualFunctions.Add(PropertyNames.Pattern, () => BuildPatternViewModel(property, rootMetadata));
            actualFunctions.Add(PropertyNames.Angle, () => BuildAngleViewModel(property, rootMetadata));
            actualFunctions.Add(PropertyNames.ColorStops, () => BuildColorStopsViewModel(property, rootMetadata));
            actualFunctions.Add(PropertyNames.HorizontalCenter, () => BuildHVCenterViewModel(property));
            actualFunctions.Add(PropertyNames.VerticalCenter, () => BuildHVCenterViewModel(property));

            AbstractPropertyViewModel viewModel = null;
            if (actualFunctions.ContainsKey(property.Name))
            {
                viewModel = actualFunctions[property.Name].Invoke();
                // Only view models from the name table get this instance as their parent. The
                // fallback path leaves ParentViewModel as the factory set it.
                viewModel.ParentViewModel = this;
            }
            else
            {
                viewModel = PropertyViewModelExtensions.CreateViewModel(property, null, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, _iocContainer, null);
                var resourceKey = brushPropertyNameResourceKeyMap.ContainsKey(property.Name)
                                     ? brushPropertyNameResourceKeyMap[property.Name]
                                     : string.Empty;
                viewModel.UIMetadata = new PropertyInspectorMetadata { PropertyResourceKey = resourceKey };
            }

            // The event hookup below needs a metadata object. Every builder in this method assigns
            // one, including the fallback path.
            if (viewModel.UIMetadata == null)
            {
                throw new NullReferenceException("UIMetadata is not set.");
            }

            // Removing the handler before adding it prevents a second subscription if the same
            // metadata object is hooked again.
            viewModel.UIMetadata.PropertyChanged -= UIMetadata_PropertyChanged;
            viewModel.UIMetadata.PropertyChanged += UIMetadata_PropertyChanged;

            if (viewModel is IOnColorChanged)
            {
                AttachColorChanged((IOnColorChanged)viewModel);
            }

            return viewModel;
        }
        /// <summary>
        /// Color stop editor for gradient brushes. It cannot be bound, and rootMetadata is not
        /// used.
        /// </summary>
        private AbstractPropertyViewModel BuildColorStopsViewModel(IProperty property, PropertyInspectorMetadata rootMetadata)
        {
            var resourceKey = brushPropertyNameResourceKeyMap.ContainsKey(property.Name)
                                  ? brushPropertyNameResourceKeyMap[property.Name]
                                  : string.Empty;
            var viewModel = new ColorStopsPropertyViewModel(property, UndoGroup, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, _iocContainer)
            {
                UIMetadata = new PropertyInspectorMetadata
                {
                    PresentationType = "ColorStops",

                    IsBindingSource = false,
                    IsBindingTarget = false,

                    PropertyResourceKey = resourceKey
                }
            };
            return viewModel;
        }

        /// <summary>
        /// Color-type children recurse into a nested BrushPropertyViewModel, which builds its own
        /// Value and Transparency children from rootMetadata. UIMetadata is assigned after
        /// construction through the setter, which rebuilds the nested items only if the controller
        /// string changes.
        /// </summary>
        private AbstractPropertyViewModel BuildColorViewModel(IProperty property, PropertyInspectorMetadata rootMetadata)
        {
            var viewModel = new BrushPropertyViewModel(property, UndoGroup, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, _iocContainer, rootMetadata);
            var resourceKey = brushPropertyNameResourceKeyMap.ContainsKey(property.Name) ? brushPropertyNameResourceKeyMap[property.Name] : string.Empty;
            viewModel.UIMetadata = new SharedInterfaces.Interfaces.PropertyInspectorMetadata {
                PropertyResourceKey = resourceKey
            };

            // The subscription makes the nested instance forward its color events here instead of
            // writing them itself, so the undo entry is created at this level.
            viewModel.ColorChangedEventHandler += OnColorChanged;
            return viewModel;
        }

        /// <summary>
        /// Recomputes DisplayItems from items using the table row for this property type and brush
        /// type. For a Pattern brush the result is Type, Pattern, then ForeColor's Value and
        /// Transparency, then BackColor's. A value that is not a BrushValue leaves the list empty.
        /// </summary>
        private void BuildDisplaylableItems()
        {
            displayItems.DetachPropertyChanged(OnMemberPropertyChanged);
            displayItems.Clear();

            var value = Property.Value as BrushValue;
            if (value != null)
            {
                // value.Type is the brush type for Brush properties and the selector type for
                // Color properties, matching the two halves of the table.
                var conditions = displayItemsConditions[Property.Type][value.Type];

                ExtractDisplayItems(items, conditions, displayItems);
            }
        }

        /// <summary>
        /// Wraps the horizontal and vertical center view models in one selector. Either argument is
        /// null when that child is absent from items. rootMetadata is not used.
        /// </summary>
        private AbstractPropertyViewModel BuildHVCenterSelectotrViewModel(AbstractPropertyViewModel hCenterViewModel, AbstractPropertyViewModel vCenterViewModel, PropertyInspectorMetadata rootMetadata)
        {
            var viewModel = new HVCenterSelectorPropertyViewModel(hCenterViewModel, vCenterViewModel, UndoGroup, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, _iocContainer, null, null)
            {
                UIMetadata = new PropertyInspectorMetadata
                {
                    PresentationType = "HVCenter"
                }
            };
            return viewModel;
        }

        /// <summary>
        /// Shared by the HorizontalCenter and VerticalCenter children: a plain item editor that
        /// cannot be bound.
        /// </summary>
        private AbstractPropertyViewModel BuildHVCenterViewModel(IProperty property)
        {
            var resourceKey = brushPropertyNameResourceKeyMap.ContainsKey(property.Name)
                                  ? brushPropertyNameResourceKeyMap[property.Name]
                                  : string.Empty;
            var viewModel = new BrushItemPropertyViewModel(property, UndoGroup, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, _iocContainer)
            {
                UIMetadata = new PropertyInspectorMetadata
                {
                    IsBindingTarget = false,
                    IsBindingSource = false,
                    PropertyResourceKey = resourceKey
                }
            };

            return viewModel;
        }
        /// <summary>
        /// Clears items and refills it from the value's children in their enumeration order. For
        /// radial gradients it then appends the HV center selector, and finally it refreshes
        /// binding info and DisplayItems. The previous items are not disposed here; the UIMetadata
        /// setter and UpdateItems dispose them before calling.
        /// </summary>
        private void BuildItems(PropertyInspectorMetadata rootMetadata)
        {
            items.Clear();
            var childs = Property.Value != null ? Property.Value.Children : null;
            if (childs != null)
            {

                var brushControllerParser = new BrushControllerParser();
                // Null metadata gives an empty controller list, so no row is skipped.
                brushControllerParser.Parse(rootMetadata?.BrushPresentationController);

                // Becomes true only when the Type child holds RadialGradient.
                var radialBrushOptionVisible = false;

                using (var childEnumerator = childs.GetEnumerator())
                {
                    // The null-conditional call and the ?? false fallback treat a null enumerator
                    // as having no children.
                    while (childEnumerator?.MoveNext() ?? false)
                    {
                        // A child is built unless metadata is present, the controllers list
                        // SkipBrushType, and the child is the Type row. For example the controller
                        // string "SkipBrushType" hides the Type editor while every other child is
                        // still built.
                        if (rootMetadata == null ||
                            (brushControllerParser.ParsedControllers.Where(
                                 x => string.Compare(x, "SkipBrushType", StringComparison.Ordinal) == 0)
                                 .Count() == 0 ||
                             string.Compare(childEnumerator.Current.Name, PropertyNames.Type, StringComparison.Ordinal) != 0))
                        {
                            var item = BuildChildItemsForBrush(childEnumerator.Current,
                                rootMetadata);

                            // Only a disabled default is pushed down to the children. An enabled
                            // root leaves each child's own setting in place.
                            if (rootMetadata != null && !rootMetadata.IsPropertyInputEnabledDefaultValue)
                            {
                                if (item.UIMetadata != null)
                                {
                                    item.UIMetadata.IsPropertyInputEnabledDefaultValue = rootMetadata.IsPropertyInputEnabledDefaultValue;
                                    item.IsPropertyInputEnabled = rootMetadata.IsPropertyInputEnabledDefaultValue;
                                }
                            }
                            items.Add(item);
                        }

                        // Runs even when the Type row was skipped, so radial detection still works
                        // without a Type editor.
                        if (string.Compare(childEnumerator.Current.Name, PropertyNames.Type, StringComparison.Ordinal) == 0)
                        {
                            radialBrushOptionVisible = (int)((IValueContainer)childEnumerator.Current.Value)?.Data ==
                                                       (int)BrushType.RadialGradient;
                        }
                    }
                }

                // The selector is appended after all children exist, because it needs the center
                // view models already in items.
                if (radialBrushOptionVisible)
                {
                    // Matched without regard to case, unlike the ordinal name checks above.
                    var hCenterViemModel = items.FirstOrDefault(x => string.Compare(x.Name, PropertyNames.HorizontalCenter, StringComparison.OrdinalIgnoreCase) == 0);
                    var vCenterViemModel = items.FirstOrDefault(x => string.Compare(x.Name, PropertyNames.VerticalCenter, StringComparison.OrdinalIgnoreCase) == 0);

                    var item = BuildHVCenterSelectotrViewModel(hCenterViemModel, vCenterViemModel, rootMetadata);
                    items.Add(item);
                }
            }

            // Pushes this instance's binding flags to the new children. At construction UIMetadata
            // can still be null, and a nested BrushPropertyViewModel ignores a null argument.
            Items?.OfType<IUpdatableBindingInfo>().ForEach(x => x.UpdateBindingInfo(UIMetadata));

            // Must run after items is complete, since the display list is taken from it.
            BuildDisplaylableItems();
        }

        /// <summary>
        /// Returns early for Solid and None. For any other type it clears bindings on displayed
        /// rows that are limited to reset and constant binding. The type comes from the static
        /// BrushTypeSelected, not from this instance's value.
        /// </summary>
        private void UpdateBindingBasedOnBrushType()
        {
            if (BrushTypeSelected == BrushType.Solid || BrushTypeSelected == BrushType.None)
            {
                return;
            }

            ClearBindingInfoForNonBindableProperties(DisplayItems);
        }

        private void ClearBindingInfoForNonBindableProperties(ObservableCollection<AbstractPropertyViewModel> displayViewModels)
        {
            // The comparison is between strings, so SupportedBindingTypes must equal the ToString
            // form of ResetAndConstant.
            var itemsToClear = displayViewModels.Where(i => i.UIMetadata?.SupportedBindingTypes != null && i.UIMetadata.SupportedBindingTypes.Equals(BindSupportedMarkerHelper.ResetAndConstant.ToString()))
                                                .ToList();

            itemsToClear.ForEach(f => f.ClearBinding());
        }

        /// <summary>
        /// Pattern editor whose PresentationType comes from the controller string, set to either
        /// brush or pen pattern selection. With no controller string Parse returns false, and both
        /// PresentationType and the resource key stay unset.
        /// </summary>
        private AbstractPropertyViewModel BuildPatternViewModel(IProperty property, PropertyInspectorMetadata rootMetadata)
        {
            var viewModel = new EnumBrushItemPropertyViewModel(property, UndoGroup, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, _iocContainer, null)
            {
                UIMetadata = new PropertyInspectorMetadata
                {
                    IsBindingTarget = false,
                    IsBindingSource = false
                }
            };

            var brushPresentationController = rootMetadata != null ? rootMetadata.BrushPresentationController : string.Empty;

            var brushControllerParser = new BrushControllerParser();

            var resourceKey = brushPropertyNameResourceKeyMap.ContainsKey(property.Name) ? brushPropertyNameResourceKeyMap[property.Name] : string.Empty;

            if (brushControllerParser.Parse(brushPresentationController))
            {
                viewModel.UIMetadata.PresentationType = brushControllerParser.ParsedPatternSelection;
                viewModel.UIMetadata.PropertyResourceKey = resourceKey;
            }

            return viewModel;
        }

        /// <summary>
        /// Blink speed offered as an enum from BrushHelper.SpeedItems; it cannot be bound.
        /// </summary>
        private AbstractPropertyViewModel BuildSpeedViewModel(IProperty property, PropertyInspectorMetadata rootMetadata)
        {
            var viewModel = new EnumBrushItemPropertyViewModel(property, UndoGroup, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer,
                _iocContainer, BrushHelper.SpeedItems);
            var resourceKey = brushPropertyNameResourceKeyMap.ContainsKey(property.Name)
                                  ? brushPropertyNameResourceKeyMap[property.Name]
                                  : string.Empty;
            viewModel.UIMetadata = new PropertyInspectorMetadata
            {
                PresentationType = "Enum",

                IsBindingSource = false,
                IsBindingTarget = false,
                PropertyResourceKey = resourceKey
            };

            return viewModel;
        }

        /// <summary>
        /// Starts the editor with the color of this instance's value without transparency, falling
        /// back to transparent, then sets its bindability from the brush type. Value here is the
        /// parent color property, not the Transparency child.
        /// </summary>
        private AbstractPropertyViewModel BuildTransparencyViewModel(IProperty property, PropertyInspectorMetadata rootMetadata)
        {
            ColorTransparencyPropertyViewModel viewModel = null;
            viewModel = new ColorTransparencyPropertyViewModel(property, UndoGroup, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, _iocContainer)
            {
                Color = ((BrushHelper.ToColorElementWithoutTransparency(Value as BrushValue))?.Color ?? Colors.Transparent)
            };
            var resourceKey = brushPropertyNameResourceKeyMap.ContainsKey(property.Name)
                                  ? brushPropertyNameResourceKeyMap[property.Name]
                                  : string.Empty;
            viewModel.UIMetadata = new PropertyInspectorMetadata
            {
                PresentationType = "ColorTransparency",
                PropertyResourceKey = resourceKey
            };

            UpdateBindDataBasedOnBrushType(viewModel);

            return viewModel;
        }

        /// <summary>
        /// Color picker for the Value child, started with the color element of this instance's
        /// value and offered every ColorSelectorType. It is built with a null undo group; its color
        /// events come back through OnColorChanged, which pushes the undo entry.
        /// </summary>
        private AbstractPropertyViewModel BuildValueViewModel(IProperty property, PropertyInspectorMetadata rootMetadata)
        {
            var colorElement = BrushHelper.ToColorElementWithoutTransparency(Property.Value as BrushValue);
            var resourceKey = brushPropertyNameResourceKeyMap.ContainsKey(property.Name)
                                  ? brushPropertyNameResourceKeyMap[property.Name]
                                  : string.Empty;
            var viewModel = new ColorValuePropertyViewModel(property, null, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, _iocContainer, colorElement,
                Enum.GetValues(typeof(ColorSelectorType)).Cast<object>().ToList())
            {
                UIMetadata = new PropertyInspectorMetadata
                {
                    PresentationType = "ColorControl",
                    PropertyResourceKey = resourceKey
                }
            };
            // Must run after UIMetadata is assigned, because it writes into that metadata.
            UpdateBindDataBasedOnBrushType(viewModel);

            viewModel.ColorChangedEventHandler += OnColorChanged;
            return viewModel;
        }

        /// <summary>
        /// For Solid, the row becomes bindable in both directions, and every descendant of this
        /// instance's property becomes ReadWrite while the property itself stays unchanged. For
        /// Pattern, Blink and the two gradients, the row becomes unbindable, the property and its
        /// descendants become Bindable.None, and binding is limited to reset and constant. None and
        /// PenPattern change nothing. Example: a Blink brush's Color1 Value row ends with
        /// IsBindingSource false and SupportedBindingTypes set to ResetAndConstant.
        /// </summary>
        private void UpdateBindDataBasedOnBrushType(AbstractPropertyViewModel viewModel)
        {
            switch (BrushTypeSelected)
            {
                case BrushType.Solid:
                    viewModel.UIMetadata.IsBindingSource = true;
                    viewModel.UIMetadata.IsBindingTarget = true;
                    SetBindableForProperty(Property, Bindable.ReadWrite, false);

                    viewModel.UIMetadata.SupportedBindingTypes = "";
                    break;

                case BrushType.Pattern:
                case BrushType.Blink:
                case BrushType.LinearGradient:
                case BrushType.RadialGradient:
                    viewModel.UIMetadata.IsBindingSource = false;
                    viewModel.UIMetadata.IsBindingTarget = false;
                    SetBindableForProperty(Property, Bindable.None, true);
                    viewModel.UIMetadata.SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant;
                    break;
            }
        }

        /// <summary>
        /// Applies bindable recursively to every descendant, and to the property itself only when
        /// updateTopLevel is true. A child named ColorIndexEnabled is always set to ReadWrite, and
        /// its own children are not visited.
        /// </summary>
        private void SetBindableForProperty(IProperty property, Bindable bindable, bool updateTopLevel)
        {
            if (updateTopLevel)
            {
                property.Bindable = bindable;
            }

            if (property.Children != null)
            {
                foreach (var item in property.Children)
                {
                    //Color index should always be enabled for bindable property even if parent properties are not enabled.
                    if (item.Name == "ColorIndexEnabled")
                    {
                        item.Bindable = Bindable.ReadWrite;
                        continue;
                    }

                    SetBindableForProperty(item, bindable, true);
                }
            }

        }

        private void DetachColorChanged(IOnColorChanged subscriber)
        {
            NotifyColorChanged -= subscriber.OnColorChanged;
        }

        /// <summary>
        /// Walks one condition map. A null value adds the item of that name from source. A nested
        /// map recurses into the item's private items list when the item is a
        /// BrushPropertyViewModel. Names with no matching item, and nested maps on other view model
        /// types, are skipped without error.
        /// </summary>
        private void ExtractDisplayItems(IEnumerable<AbstractPropertyViewModel> source,
            IDictionary<string, object> condition, IList<AbstractPropertyViewModel> dest)
        {
            using (var conditionEnumerator = condition.GetEnumerator())
            {
                while (conditionEnumerator.MoveNext())
                {
                    var keyVal = conditionEnumerator.Current;
                    var item = source.FirstOrDefault(x => x.Name.Equals(keyVal.Key));

                    if (item != null)
                    {
                        if (keyVal.Value == null)
                        {
                            dest.Add(item);
                        }
                        else
                        {
                            if (item is BrushPropertyViewModel)
                            {
                                ExtractDisplayItems(((BrushPropertyViewModel)item).items, (IDictionary<string, object>)keyVal.Value, dest);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Has two roles. A nested instance with a subscribed parent raises the event again, with
        /// args built from its own Name. Otherwise, with a brush value, this instance writes the
        /// change itself while member handlers are detached and updateFromViewModelToModel is set.
        /// That way the write is not reported back through OnMemberPropertyChanged and does not
        /// rebuild the items. In both cases a non-null ColorElement is pushed to
        /// NotifyColorChanged, and UpdatePropertyAndValue(null) runs last.
        /// </summary>
        private void OnColorChanged(object sender, ColorValueChangedEventArgs e)
        {
            if (ColorChangedEventHandler != null)
            {
                ColorChangedEventHandler.Invoke(sender, new ColorValueChangedEventArgs(Name) { ColorElement = e.ColorElement, Value = e.Value, ColorIndexEnabled = e.ColorIndexEnabled });

                if (e.ColorElement != null)
                {
                    NotifyColorChanged?.Invoke(e.ColorElement);
                }
            }
            else if (Property.Value is BrushValue)
            {
                updateFromViewModelToModel = true;

                items.DetachPropertyChanged(OnMemberPropertyChanged);

                PushUndoStack(e);

                // Reports the change as "P_" plus the property name, the same form
                // OnMemberPropertyChanged uses for nested properties.
                OnPropertyModified(new PropertyChangedEventArgs("P_" + Property.Name));

                items.AttachPropertyChanged(OnMemberPropertyChanged);

                updateFromViewModelToModel = false;

                if (e.ColorElement != null)
                {
                    NotifyColorChanged?.Invoke(e.ColorElement);
                }
            }

            UpdatePropertyAndValue(null);
        }

        /// <summary>
        /// Refreshes both preview bindings. If anyone is listening, it also pushes the current
        /// color without transparency so the dependent editors show the new color set.
        /// </summary>
        private void OnColorSetChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(() => DisplayBrush);
            OnPropertyChanged(() => DisplayBrushLabel);

            if (NotifyColorChanged != null) {
                ColorElement colorElement = BrushHelper.ToColorElementWithoutTransparency(Property.Value as BrushValue);
                NotifyColorChanged(colorElement);
            }
        }

        /// <summary>
        /// Reports any child change upward as a modification. A nested property reports "P_" plus
        /// its parent's name and sets IsChecked; a top-level property reports its own name and
        /// clears IsChecked. The flag around the report keeps the resulting model notification from
        /// rebuilding items, and the previews are refreshed afterwards.
        /// </summary>
        private void OnMemberPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            updateFromViewModelToModel = true;

            if (Property.Parent != null)
            {
                var propName = "P_" + Property.Parent.Name;
                OnPropertyModified(new PropertyChangedEventArgs(propName));
                IsChecked = true;
            }
            else
            {
                IsChecked = false;
                OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
            }

            updateFromViewModelToModel = false;

            OnPropertyChanged(() => DisplayBrush);
            OnPropertyChanged(() => DisplayBrushLabel);
        }

        /// <summary>
        /// For a Brush property it picks the child named by e.PropertyName; for a Color property it
        /// picks this instance. It then writes that view model's ColorIndexEnabled and Value
        /// children. Each write is recorded as a CommonUpdatePropertyCommand, and the records are
        /// pushed as one UpdatePropertiesCommand so a single undo restores both.
        /// </summary>
        private void PushUndoStack(ColorValueChangedEventArgs e)
        {
            BrushPropertyViewModel brushViewModel = null;
            if (Property.Type == PropertyTypeNames.Brush)
            {
                brushViewModel = Items.FirstOrDefault(x => x.Name.Equals(e.PropertyName)) as BrushPropertyViewModel;
            }
            else if (Property.Type == PropertyTypeNames.Color)
            {
                brushViewModel = this;
            }

            if (brushViewModel?.Value is BrushValue)
            {
                var commandGroup = new List<UndoableCommand>();

                var colorIndexEnabled = brushViewModel.Items.FirstOrDefault(x => x.Name.Equals(PropertyNames.ColorIndexEnabled));
                if (colorIndexEnabled != null)
                {
                    // Cloned before the assignment below, so the undo command keeps the data from
                    // before the change.
                    var oldValue = colorIndexEnabled.Value.Clone();
                    IPropertyValue newValue;
                    // With no explicit value, both new values come from the ColorElement: Item1
                    // (UseColorId) for ColorIndexEnabled and Item2 (the integer value) for Value.
                    // Otherwise e.ColorIndexEnabled and e.Value are used.
                    if (e.Value == null)
                    {
                        newValue = PropertyHelper.GetPropertyValue(ToDataFromClorElement(e.ColorElement).Item1, colorIndexEnabled.Type, null, false);
                    }
                    else
                    {
                        newValue = PropertyHelper.GetPropertyValue(e.ColorIndexEnabled, colorIndexEnabled.Type, null, false);
                    }

                    // Without an undo group the model is still updated but not recorded,
                    // commandGroup stays empty, and nothing is pushed.
                    if (UndoGroup != null)
                    {
                        var commonUpdateCommand = new CommonUpdatePropertyCommand(
                            GraphicObject, colorIndexEnabled,
                            colorIndexEnabled.GetFullName(),
                            UndoRedoHelper.GetValueData(oldValue),
                            UndoRedoHelper.GetValueData(newValue));

                        commandGroup.Add(commonUpdateCommand);
                    }
                    colorIndexEnabled.Value = newValue;
                }

                var value = brushViewModel.Items.FirstOrDefault(x => x.Name.Equals(PropertyNames.Value));
                if (value != null)
                {
                    var oldValue = value.Value.Clone();
                    IPropertyValue newValue;
                    if (e.Value == null)
                    {
                        newValue = PropertyHelper.GetPropertyValue(ToDataFromClorElement(e.ColorElement).Item2, value.Type, null, false);
                    }
                    else
                    {
                        newValue = e.Value;
                        // A binding value is synchronized before it is stored, so it holds current
                        // data when assigned.
                        if (e.Value is IBinding)
                        {
                            ((IBinding)e.Value).Synchronize();
                        }
                    }

                    if (UndoGroup != null)
                    {
                        var commonUpdateCommand = new CommonUpdatePropertyCommand(
                            GraphicObject, value,
                            value.GetFullName(),
                            UndoRedoHelper.GetValueData(oldValue),
                            UndoRedoHelper.GetValueData(newValue));
                        commandGroup.Add(commonUpdateCommand);
                    }
                    value.Value = newValue;
                }

                if (commandGroup.Count > 0)
                {
                    var updatePropertyListCommand = new UpdatePropertiesCommand(commandGroup, FocusManager)
                    {
                        Description = GraphicObject?.Name + " " + e.PropertyName + " Value Changed"
                    };

                    UndoGroup.Push(updatePropertyListCommand, false, false);
                }
            }
        }

        /// <summary>
        /// Packs UseColorId as Item1 and the integer color value as Item2, in the order
        /// PushUndoStack reads them.
        /// </summary>
        private Tuple<bool, int> ToDataFromClorElement(ColorElement colorElement)
        {
            return new Tuple<bool, int>(colorElement.UseColorId, colorElement.Value);
        }

        /// <summary>
        /// True when any direct child of the property is data bound. Deeper descendants are not
        /// checked.
        /// </summary>
        private void UpdateBindingState()
        {
            IsBindingChildren = Property.Children.OfType<IBindableProperty>().Any(p => p.IsDataBound);
        }

        /// <summary>
        /// Disposes the old clone before replacing it, so only one cached clone exists at a time. A
        /// clone that is not a BrushValue leaves cacheValue null, and later notifications are then
        /// ignored.
        /// </summary>
        private void UpdateCacheValue(IPropertyValue value)
        {
            if (cacheValue != null)
            {
                cacheValue.Dispose();
                cacheValue = null;
            }

            var cloneValue = value.Clone();
            cacheValue = cloneValue as BrushValue;
        }

        /// <summary>
        /// Returns at once while this instance is writing to the model itself. Otherwise it
        /// detaches member handlers. On a rebuild it unhooks transparency editors from
        /// NotifyColorChanged, disposes the old items and builds new ones from the current
        /// metadata. It then attaches handlers to the collection again and refreshes both previews.
        /// </summary>
        private void UpdateItems(bool rebuild)
        {
            if (updateFromViewModelToModel)
            {
                return;
            }

            items.DetachPropertyChanged(OnMemberPropertyChanged);

            if (rebuild)
            {
                foreach (var item in items.OfType<IDisposable>())
                {
                    if (item is ColorTransparencyPropertyViewModel)
                    {
                        NotifyColorChanged -= ((ColorTransparencyPropertyViewModel)item).OnColorChanged;
                    }
                    item.Dispose();
                }

                BuildItems(UIMetadata);
            }

            items.AttachPropertyChanged(OnMemberPropertyChanged);

            OnPropertyChanged(() => DisplayBrush);
            OnPropertyChanged(() => DisplayBrushLabel);
        }

        /// <summary>
        /// Forwards a language change to each direct child. It returns early after Dispose, which
        /// sets items to null.
        /// </summary>
        public override void UpdateItemsOnLanguageChange()
        {
            if (Items == null)
            {
                return;
            }

            foreach (AbstractPropertyViewModel viewModel in items)
            {
                viewModel.OnExecuteLocalizationChange();
            }
        }
    }
}
