/*
 * A view model that edits a gradient's list of color stops and keeps three views of it in step:
 * the property value, a list of gradient bar thumbs, and a child view model for the selected stop.
 * On start and on reset, thumbs are built from the stops. Thumb selection, dragging, adding and
 * removing write the thumb list back into a cloned property value, which is recorded for undo only
 * when it differs. The child view model is rebuilt for each selected stop. Its color and
 * modification events are forwarded here, and this class's Offset changes are pushed to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Bellero.CommonControls;
using Bellero.CommonControls.ColorControls.Gradient;
using Bellero.CommonControls.Helpers;
using Bellero.CommonControls.Interface;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;


// ReSharper disable once CheckNamespace

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Add and remove commands keep the thumb count between 2 and 10. The initially selected stop
    /// is the last entry of the list.
    /// </summary>
    public class ColorStopsPropertyViewModel : AbstractPropertyViewModel
    {
        #region Fields

        /// <summary>
        /// Color of the currently selected stop. It is set from the stop's brush on selection and
        /// from the child's ColorChanged event.
        /// </summary>
        private GradientBarColorElement _colorElement;

        /// <summary>
        /// Offset of the selected stop in integer units, where 10000 spans the whole bar.
        /// </summary>
        private int _offset;

        #endregion

        #region Constructors

        public ColorStopsPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
                                           IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator,
                                           ITargetService targetService,
                                           IPropertyMarkerContainer propertyMarkerContainer,
                                           IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,
                   propertyMarkerContainer,
                   unityContainer)
        {
            Initialize();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Parameterised with the GradientBar. It is created only when the property holds a list,
        /// so it stays null otherwise.
        /// </summary>
        public DelegateCommandBase AddThumbCommand { get; set; }

        public GradientBarColorElement ColorElement
        {
            get { return _colorElement; }
            set { SetProperty(ref this._colorElement, value); }
        }

        public ColorStopPropertyViewModel ColorStopViewModel { get; set; }

        public GradientClearedHandler GradientClearedHandler { get; set; }

        /// <summary>
        /// A real change raises OffsetChanged, which the current child view model listens to, and
        /// then a change notification for binding.
        /// </summary>
        public int Offset
        {
            get { return _offset; }
            set
            {
                if (SetProperty(ref this._offset, value))
                {
                    OffsetChanged?.Invoke(this, new OffsetChangedEventArgs { Offset = _offset });
                    OnPropertyChanged(() => this.Offset);
                }
            }
        }

        public DelegateCommandBase RemoveThumbCommand { get; set; }

        public int SelectedIndex { get; set; }

        public SelectedThumbChangedHandler SelectedThumbChangedHandler { get; set; }

        public ThumbDraggedHandler ThumbDraggedHandler { get; set; }

        public ThumbDraggingHandler ThumbDraggingHandler { get; set; }

        /// <summary>
        /// Filled from the color stops in list order, so index i of this list matches stop i of the
        /// property value.
        /// </summary>
        public IList<GradientBarThumb> ThumbItems { get; set; }

        #endregion

        #region Events

        public event OffsetChangedEventHandler OffsetChanged;

        #endregion

        #region Public Methods

        /// <summary>
        /// Restores the default color stops. It prefers the target object's own default for this
        /// property. If there is none, it builds the same nested name/type/value description from
        /// the brush defaults. Every stop in the defaults must carry an int Offset and a Color map
        /// with ColorIndexEnabled, Value and Transparency, or the casts throw.
        /// </summary>
        public override void Reset()
        {
            IPropertyValue propValue = null;

            // A clone of the default is taken below so later edits do not change the stored
            // default.
            var property = TargetObject.DefaultOf(Property);
            if (property != null)
            {
                propValue = property.Value?.Clone();
            }
            else if (BrushHelper.BrushItemDefaultValues.ContainsKey("ColorStops"))
            {
                var stops = new List<object>();

                var source = (BrushHelper.BrushItemDefaultValues["ColorStops"] as IList<object>).OfType<IDictionary<string, object>>();
                foreach (var cslist in source)
                {
                    var mOffset = (int) cslist["Offset"];
                    var offsetProp = new Dictionary<string, object>
                    {
                        { "Name", "Offset" },
                        { "Type", "Int" },
                        { "Value", mOffset }
                    };

                    var vm = (IDictionary<string, object>) cslist["Color"];
                    var mColorIndexEnabled = (bool) vm["ColorIndexEnabled"];
                    var mValue = (int) vm["Value"];
                    var mTransparency = (int) vm["Transparency"];
                    var color = new Dictionary<string, object>
                    {
                        { "Name", "Color" },
                        { "Type", "Color" },
                        {
                            "Value", new List<object>
                            {
                                new Dictionary<string, object> { { "Name", "ColorIndexEnabled" }, { "Type", "Bool" }, { "Value", mColorIndexEnabled } },
                                new Dictionary<string, object> { { "Name", "Value" }, { "Type", "Int" }, { "Value", mValue } },
                                new Dictionary<string, object> { { "Name", "Transparency" }, { "Type", "Int" }, { "Value", mTransparency } }
                            }
                        }
                    };

                    // Each stop becomes a two-element list: the Offset descriptor followed by the
                    // Color descriptor.
                    stops.Add(new List<object> { offsetProp, color });
                }

                var cs = new List<object>();
                var csProp = new Dictionary<string, object>
                {
                    { "Name", "ColorStops" },
                    { "Type", "List" },
                    { "SubType", "List" },
                    { "Value", cs }
                };

                // The stops are wrapped as Struct entries named by position, for example "0", "1",
                // "2" for three stops.
                foreach (var pair in stops.Select((v, i) => new { Index = i, Value = v }))
                {
                    cs.Add(new Dictionary<string, object>
                    {
                        { "Name", pair.Index.ToString(CultureInfo.InvariantCulture) },
                        { "Type", "Struct" },
                        { "Value", pair.Value }
                    });
                }

                // PropertyHelper turns the descriptor tree into a real property value.
                propValue = PropertyHelper.GetProperty(csProp).Value;
            }

            if (propValue != null)
            {
                // The old value is cloned before Value is replaced, so the undo entry keeps the
                // previous stops.
                var oldValue = Value.Clone();
                if (UndoGroup != null)
                {
                    // Undo is recorded through the focus manager's hook when it is present.
                    // Otherwise a CommonUpdatePropertyCommand is pushed onto the group. With no
                    // undo group, nothing is recorded.
                    if (FocusManager?.UpdateUndoStack != null)
                    {
                        FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, propValue);
                    }
                    else
                    {
                        var cmd = new CommonUpdatePropertyCommand(GraphicObject, Property, Property.GetFullName(),
                                                                  oldValue.GetValueData(), propValue.GetValueData(),
                                                                  FocusManager);
                        UndoGroup.Push(cmd);
                    }
                }

                // The thumbs are rebuilt after this assignment because they are read from
                // Property.
                Value = propValue;

                ThumbItems.Clear();
                foreach (var gradientBarThumb in ToThumbItemsFromColorStops(Property))
                {
                    ThumbItems.Add(gradientBarThumb);
                }

                GradientClearedHandler?.Invoke(this);

                // After a reset the last stop is selected, the same as on start.
                var collection = ((IListProperty)Value).Last();
                BuildColorStopViewModel(collection);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Cleanup runs only when disposing. It detaches this instance from the color set manager,
        /// the child view model and the thumb handlers, and it disposes the child.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            base.Dispose(disposing);

            // The manager is resolved again rather than kept, so it must be registered with the
            // container at dispose time as well.
            var colorSetManager = UnityContainer.Resolve<IColorSetManager>();
            if (colorSetManager != null)
            {
                colorSetManager.ColorSetChanged -= OnColorSetChanged;
            }

            if (this.ColorStopViewModel != null)
            {
                this.ColorStopViewModel.PropertyModified -= OnPropertyModified;
                this.ColorStopViewModel.ColorChanged -= OnColorChanged;

                this.OffsetChanged -= this.ColorStopViewModel.OnOffsetChanged;

                this.ColorStopViewModel.Dispose();
                this.ColorStopViewModel = null;
            }

            SelectedThumbChangedHandler -= OnSelectThumbChanged;
            ThumbDraggingHandler -= OnThumbDragging;
            ThumbDraggedHandler -= OnThumbDragged;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Converts each stop into a thumb. A stop's int Offset is scaled down to the bar's 0-based
        /// fraction, and its BrushValue becomes a solid brush. Every stop must have "Color" and
        /// "Offset" children, or First throws. A value that is not a list yields an empty list.
        /// </summary>
        private static IList<GradientBarThumb> ToThumbItemsFromColorStops(IProperty colorStops)
        {
            var thumbItems = new List<GradientBarThumb>();

            if (colorStops?.Value is IListProperty collection)
            {
                foreach (var cStop in collection.Contents)
                {
                    var csColor = cStop.Children.First(x => x.Name.Equals("Color")).Value as BrushValue;
                    var csOffset = (int) ((IValueContainer) cStop.Children.First(x => x.Name.Equals("Offset")).Value).Data;
                    var colorElement = csColor.ToColorElement();
                    // For example, 2500 becomes 0.25.
                    double thumbOffset = csOffset / 10000.0;
                    // When the stop uses a color index, the index is kept in the element list so
                    // color set changes can recolor it later.
                    var brushElement = colorElement.UseColorId
                                           ? new BrushElement(new SolidColorBrush(colorElement.Color),
                                                              BrushElement.CreateColorElementList(colorElement.Color, colorElement.ColorIndex, thumbOffset))
                                           : new BrushElement(new SolidColorBrush(colorElement.Color),
                                                              BrushElement.CreateColorElementList(colorElement.Color, thumbOffset));
                    var thumb = new GradientBarThumb { BrushElement = brushElement };
                    thumbItems.Add(thumb);
                }
            }

            return thumbItems;
        }

        /// <summary>
        /// Adds a thumb on the bar and writes the enlarged thumb list back into the property. The
        /// returned index is used to look up the new thumb in ThumbItems, so that it can be
        /// selected.
        /// </summary>
        private void AddThumb(GradientBar bar)
        {
            var index = bar.AddThumb();
            var thumbItem = ThumbItems.ToList()[index];
            UpdateColorStop(index);
            bar.SelectThumbControl(thumbItem);
            // Both commands are re-queried because adding can cross either the 10-thumb limit or
            // the 2-thumb limit.
            this.AddThumbCommand.RaiseCanExecuteChanged();
            this.RemoveThumbCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Replaces the child view model with one bound to the given stop. The previous child's
        /// color set and standard color controls are handed over to the new one. The old child's
        /// handlers are removed before it is disposed, so it no longer calls back into this
        /// instance.
        /// </summary>
        private void BuildColorStopViewModel(IPropertyCollectionValue collection)
        {
            IColorControl colorSetControl = null;
            IColorControl standardColorControl = null;
            if (ColorStopViewModel != null)
            {
                if (ColorStopViewModel.ColorViewModel != null)
                {
                    colorSetControl = ColorStopViewModel.ColorViewModel.ColorSetControl;
                    standardColorControl = ColorStopViewModel.ColorViewModel.StandardColorControl;
                }

                this.ColorStopViewModel.PropertyModified -= OnPropertyModified;
                this.ColorStopViewModel.ColorChanged -= OnColorChanged;

                this.OffsetChanged -= this.ColorStopViewModel.OnOffsetChanged;

                this.ColorStopViewModel.Dispose();
                this.ColorStopViewModel = null;
            }

            // The new child must be subscribed to OffsetChanged before Offset is set below, so
            // that it receives the new offset.
            ColorStopViewModel = new ColorStopPropertyViewModel(collection, UndoGroup, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, UnityContainer, colorSetControl, standardColorControl);
            ColorStopViewModel.PropertyModified += OnPropertyModified;
            ColorStopViewModel.ColorChanged += OnColorChanged;

            this.OffsetChanged += this.ColorStopViewModel.OnOffsetChanged;

            // Syncs the shown offset to the selected stop. If the value does not change, no event
            // is raised.
            this.Offset = (int) this.ColorStopViewModel.OffsetViewModel.Data;
            OnPropertyChanged(() => this.ColorStopViewModel);
        }

        /// <summary>
        /// At most 10 stops.
        /// </summary>
        private bool CanAddThumb(GradientBar bar)
        {
            return (this.ThumbItems.Count < 10);
        }

        /// <summary>
        /// At least 2 stops must remain.
        /// </summary>
        private bool CanRemoveThumb(GradientBar bar)
        {
            return (this.ThumbItems.Count > 2);
        }

        /// <summary>
        /// Called from the constructor. It subscribes to color set changes and builds the child
        /// view model, commands, thumbs and thumb handlers, but only when the property holds a
        /// list.
        /// </summary>
        private void Initialize()
        {
            var colorSetManager = UnityContainer.Resolve<IColorSetManager>();

            if (colorSetManager != null)
            {
                // Removing the handler first means this instance is never subscribed twice.
                colorSetManager.ColorSetChanged -= OnColorSetChanged;
                colorSetManager.ColorSetChanged += OnColorSetChanged;
            }

            if (Property.Value is IListProperty collection)
            {
                // The child view model is built before ThumbItems exists. It depends only on the
                // stop.
                var currentCollection = collection.Last();
                BuildColorStopViewModel(currentCollection);
                AddThumbCommand = new DelegateCommand<GradientBar>(this.AddThumb, this.CanAddThumb);
                RemoveThumbCommand = new DelegateCommand<GradientBar>(this.RemoveThumb, this.CanRemoveThumb);

                this.ThumbItems = new List<GradientBarThumb>();
                foreach (var gradientBarThumb in ToThumbItemsFromColorStops(Property))
                {
                    ThumbItems.Add(gradientBarThumb);
                }

                SelectedThumbChangedHandler += OnSelectThumbChanged;
                ThumbDraggingHandler += OnThumbDragging;
                ThumbDraggedHandler += OnThumbDragged;
            }
        }

        /// <summary>
        /// A color edit in the child is mirrored in ColorElement and reported as a modification of
        /// this property.
        /// </summary>
        private void OnColorChanged(object sender, ColorValueChangedEventArgs e)
        {
            this.ColorElement = new GradientBarColorElement(e.ColorElement);
            OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
        }

        /// <summary>
        /// When the active color set changes, every indirect thumb color whose index exists in the
        /// new set is replaced by the set's color. The index and offset are kept. Direct colors,
        /// and indexes the set does not contain, stay as they are.
        /// </summary>
        private void OnColorSetChanged(object sender, EventArgs e)
        {
            var colorSetManager = sender as IColorSetManager;
            if (colorSetManager != null && this.ThumbItems != null)
            {
                // The set's colors are keyed by the color index as an invariant-culture string,
                // for example "7".
                var colors = colorSetManager.GetColorSet(colorSetManager.SelectedColorSetId).GetColors();

                IList<GradientBarThumb> updatedThumbs = new List<GradientBarThumb>();
                foreach (var thumb in this.ThumbItems)
                {
                    var colorElement = thumb.BrushElement.ColorList.First();
                    if (colorElement.IsIndirect)
                    {
                        if (colors.ContainsKey(colorElement.ColorIndex.ToString(CultureInfo.InvariantCulture)))
                        {
                            // The stored int is split into bytes with BitConverter. Bytes 2, 1 and
                            // 0 are passed to FromRgb as red, green and blue.
                            var coBytes = BitConverter.GetBytes((int)colors[colorElement.ColorIndex.ToString(CultureInfo.InvariantCulture)]);
                            var indColor = System.Windows.Media.Color.FromRgb(coBytes[2], coBytes[1], coBytes[0]);
                            var updatedElements = new BrushElement(new SolidColorBrush(indColor), BrushElement.CreateColorElementList(indColor, colorElement.ColorIndex, colorElement.Offset));
                            thumb.BrushElement = updatedElements;
                        }
                    }

                    // All thumbs are kept, changed or not, and the list is replaced as a whole so
                    // that the binding sees a new collection.
                    updatedThumbs.Add(thumb);
                }

                this.ThumbItems = updatedThumbs;
                OnPropertyChanged(() => this.ThumbItems);
            }
        }

        private void OnPropertyModified(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyModified(e);
        }

        /// <summary>
        /// On selection, the stop at the same index is looked up. Its color becomes ColorElement,
        /// and the child view model is rebuilt for that stop.
        /// </summary>
        private void OnSelectThumbChanged(object sender, int index)
        {
            if (Property?.Value is IListProperty collection)
            {
                // The index is expected to match the stop's position, since thumbs and stops share
                // the same order.
                var colorStop = collection[index];
                if (colorStop == null)
                {
                    return;
                }

                var csColor = colorStop.Children.First(x => x.Name.Equals("Color")).Value as BrushValue;
                var colorElement = csColor.ToColorElement();
                ColorElement = new GradientBarColorElement(colorElement);

                BuildColorStopViewModel(colorStop);
                OnPropertyChanged(() => this.ColorStopViewModel);
            }
        }

        /// <summary>
        /// At the end of a drag, the whole thumb list, including the new position, is committed to
        /// the property.
        /// </summary>
        private void OnThumbDragged(object sender, GradientBarThumb thumb)
        {
            int index = this.ThumbItems.IndexOf(thumb);
            UpdateColorStop(index);
        }

        /// <summary>
        /// While dragging, only the shown offset is updated, and the property is left unchanged.
        /// The cast truncates: 0.12345678 gives 1234, whereas the commit in UpdateColorStop rounds
        /// it to 1235.
        /// </summary>
        private void OnThumbDragging(object sender, GradientBarThumb thumb)
        {
            if (thumb != null)
            {
                this.Offset = (int) (thumb.Offset * 10000);
            }
        }

        /// <summary>
        /// Removes the bar's selected thumb. If any thumbs remain, the first one is selected and
        /// the list is written back.
        /// </summary>
        private void RemoveThumb(GradientBar bar)
        {
            var index = bar.GetSelectThumbIndex();
            bar.RemoveThumb(index);

            if (0 < ThumbItems.Count)
            {
                var thumbItem = ThumbItems.First();
                UpdateColorStop(0);
                bar.SelectThumbControl(thumbItem);
            }

            this.AddThumbCommand.RaiseCanExecuteChanged();
            this.RemoveThumbCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Builds a new list value from ThumbItems, edits a clone of the current value, records
        /// undo if it changed, and then assigns it. The argument is not read here; the whole list
        /// is always rewritten.
        /// </summary>
        private void UpdateColorStop(int selectedIndex)
        {
            var oldValue = Property.Value as ListValue;
            // Edits go into a clone, so the original stays intact for the equality check and the
            // undo entry.
            var newValue = (Property.Value.Clone()) as ListValue;
            if (newValue == null)
            {
                return;
            }

            // Resizing the list first lets each stop be matched to the thumb at the same index.
            newValue.Count = this.ThumbItems.Count;

            var index = 0;
            foreach (var colorStop in newValue.Contents)
            {
                // Stops beyond the thumb count are left as they are.
                if (ThumbItems.Count <= index)
                {
                    break;
                }

                var thumb = ThumbItems[index];

                // A fraction is scaled to integer units and rounded, for example 0.25 becomes
                // 2500.
                var csOffset = (int) Math.Round(thumb.Offset * 10000, 0);

                var cstopColor = thumb.BrushElement.ColorList.First();
                var csUseColorId = cstopColor.IsIndirect;
                var csColorValue = csUseColorId ? cstopColor.ColorIndex : cstopColor.Value;
                // Alpha is turned into a percentage transparency, with midpoints rounded away from
                // zero. Alpha 255 gives 0, alpha 0 gives 100, and alpha 128 gives 127/255 × 100 ≈
                // 49.8, which rounds to 50.
                var csTransparency = (int) Math.Round((255.0 - cstopColor.Color.A) / 255.0 * 100.0, 0, MidpointRounding.AwayFromZero);

                var offsetProp = colorStop.First(x => x.Name.Equals("Offset"));
                var cstopProp = colorStop.First(x => x.Name.Equals("Color"));
                var colorIndexEnabledProp = cstopProp.Value.Children.First(x => x.Name.Equals("ColorIndexEnabled"));
                var colorIndexProp = cstopProp.Value.Children.First(x => x.Name.Equals("Value"));
                var transparencyProp = cstopProp.Value.Children.First(x => x.Name.Equals("Transparency"));

                ((IValueContainer) offsetProp.Value).Data = csOffset;
                ((IValueContainer) colorIndexEnabledProp.Value).Data = csUseColorId;
                ((IValueContainer) colorIndexProp.Value).Data = csColorValue;
                ((IValueContainer) transparencyProp.Value).Data = csTransparency;

                index++;
            }

            // An undo entry is made only when an undo group exists and the rebuilt value actually
            // differs from the old one.
            if (UndoGroup != null)
            {
                if (!newValue.Equals(oldValue))
                {
                    if (FocusManager?.UpdateUndoStack != null)
                    {
                        FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
                    }
                    else
                    {
                        var cmd = new CommonUpdatePropertyCommand(GraphicObject, Property, Property.GetFullName(), oldValue.GetValueData(), newValue.GetValueData(), FocusManager);
                        UndoGroup.Push(cmd);
                    }
                }
            }

            // The new value is assigned even when it is equal to the old one.
            Property.Value = newValue;
        }
        #endregion
    }
}
