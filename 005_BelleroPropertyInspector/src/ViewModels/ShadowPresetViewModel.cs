/*
 * Presents two alignment child properties of one property as a single nine-entry preset choice.
 * The constructor looks up the HorizontalAlignment and VerticalAlignment children by name. The
 * Data getter maps their current numeric values to a preset key through a fixed table. The setter
 * maps a chosen key back to a value pair, raises modification events, and either records both
 * changes as one undo command or writes them straight to the children. Property change
 * notifications re-run the child lookup and re-announce Data whenever the current pair maps to a
 * preset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Constants;
using Constants = Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces.Internal;
using Microsoft.Practices.Unity;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    public class ShadowPresetViewModel : AbstractPropertyViewModel
    {
        #region Fields

        /// <summary>
        /// Child property references set by RefreshValue; each is null when Property has no child
        /// of that name.
        /// </summary>
        private IProperty _horizontalProperty;
        private IProperty _verticalProperty;
        private string name;
        public override string Name
        {
            get
            {
                // The label is looked up again on every read rather than cached.
                return LocExtension.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + "PI_PRESETS");
            }
        }
        /// <summary>
        /// Parent is the wrapped property itself, since the preset entry is derived from that
        /// property's own children.
        /// </summary>
        public override IProperty Parent
        {
            get
            {
                return Property;
            }
        }

        public override string Type
        {
            get
            {
                // The same type string is passed to PropertyHelper.GetPropertyValue when the
                // setter builds the child values.
                return "Enum";
            }

        }

        /// <summary>
        /// Maps each preset key to a (horizontal, vertical) value pair. For example, key 3, listed
        /// as "CenterTop", pairs horizontal 4 with vertical 32. All nine pairs are distinct, so a
        /// value pair matches at most one key.
        /// </summary>
        private Dictionary<int, Tuple<int, int>> _shadowPresetDictionary = new Dictionary<int, Tuple<int, int>>
                                                                                {
                                                                                    {0, new Tuple<int, int>(1, 32)},
                                                                                    {1, new Tuple<int, int>(1, 128)},
                                                                                    {2, new Tuple<int, int>(1, 64)},

                                                                                    {3, new Tuple<int, int>(4, 32)},
                                                                                    {4, new Tuple<int, int>(4, 128)},
                                                                                    {5, new Tuple<int, int>(4, 64)},

                                                                                    {6, new Tuple<int, int>(2, 32)},
                                                                                    {7, new Tuple<int, int>(2, 128)},
                                                                                    {8, new Tuple<int, int>(2, 64)}
                                                                                };
        /// <summary>
        /// Display items for the nine keys, each key matching a key of _shadowPresetDictionary.
        /// </summary>
        private IEnumerable<IEnumValueItem> _shadowPresets = new List<EnumValueItem>
                                                                 {
                                                                     new EnumValueItem(0, "LeftTop"),
                                                                     new EnumValueItem(1, "LeftCenter"),
                                                                     new EnumValueItem(2, "LeftBottom"),

                                                                     new EnumValueItem(3, "CenterTop"),
                                                                     new EnumValueItem(4, "CenterCenter"),
                                                                     new EnumValueItem(5, "CenterBottom"),

                                                                     new EnumValueItem(6, "RightTop"),
                                                                     new EnumValueItem(7, "RightCenter"),
                                                                     new EnumValueItem(8, "RightBottom")
                                                                 };
        /// <summary>
        /// These child names serve both for the lookup in RefreshValue and as the property names in
        /// the OnPropertyModified events raised by the Data setter.
        /// </summary>
        private string horizontalAlignment = "HorizontalAlignment";
        private string verticalAlignment = "VerticalAlignment";
        #endregion //Fields

        #region Constructor

        public ShadowPresetViewModel(IProperty property, IUndoRedoGroup undoGroup,
                                     IPropertyObject graphicObj, IScreenFocusManager focusManager,
                                     IFactoryAggregator factoryAggregator, ITargetService targetService,
                                     IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(
                property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,
                propertyMarkerContainer, unityContainer)
        {
            // Must run before anything reads Data, because the getter dereferences both child
            // references.
            RefreshValue();
            name = LocExtension.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + "PI_PRESETS");
        }

        #endregion //Constructor

        #region Private Methods

        private void RefreshValue()
        {
            // FirstOrDefault yields null when no child carries the name, and the first match wins
            // if names repeat.
            _horizontalProperty = Property.Children.FirstOrDefault(p => p.Name == horizontalAlignment);
            _verticalProperty = Property.Children.FirstOrDefault( p => p.Name == verticalAlignment);
        }
        #endregion //Private Methods

        #region Overrides

        public override object Data
        {
            get
            {
                // Returns null when either child value is not an IValueContainer, holds no data,
                // or forms a pair absent from the table. With horizontal 2 and vertical 128 it
                // returns 7.
                return GetShadowPresetValue(_horizontalProperty.Value, _verticalProperty.Value);
            }
            set
            {
                // Nothing changes when the current pair has no preset, when null is assigned, or
                // when the same key is chosen again. The keys must be 0 to 8; any other int throws
                // KeyNotFoundException from the dictionary, and a non-int value fails the cast.
                if ((Data != null) && (value != null) && (!Equals(Data, value)))
                {
                    Tuple<int, int> oldValue = _shadowPresetDictionary[(int)Data];
                    Tuple<int, int> newValue = _shadowPresetDictionary[(int)value];

                    if ((oldValue != null) && (!oldValue.Equals(newValue)))
                    {
                        // Old and new values are built before anything changes, so the undo
                        // command can carry the previous pair. Each half of a pair is converted
                        // separately.
                        IPropertyValue oldHorizontalValue = PropertyHelper.GetPropertyValue(oldValue.Item1, "Enum", ShadowPresets);
                        IPropertyValue oldVerticalValue = PropertyHelper.GetPropertyValue(oldValue.Item2, "Enum", ShadowPresets);
                        IPropertyValue newHorizontalValue = PropertyHelper.GetPropertyValue(newValue.Item1, "Enum", ShadowPresets);
                        IPropertyValue newVerticalValue = PropertyHelper.GetPropertyValue(newValue.Item2, "Enum", ShadowPresets);

                        UpdatePropertyAndValue();

                        // Both child names are reported as modified, not the preset itself.
                        OnPropertyModified(new PropertyChangedEventArgs(horizontalAlignment));
                        OnPropertyModified(new PropertyChangedEventArgs(verticalAlignment));

                        // With an undo group, both changes go into one CompositeCommand pushed as
                        // a single entry. Without one, the children are assigned directly and
                        // nothing is recorded.
                        if (UndoGroup != null)
                        {
                            var undoRedoCommand = GetUndoRedoCommand(oldHorizontalValue, oldVerticalValue, newHorizontalValue, newVerticalValue);
                            UndoGroup.Push(undoRedoCommand);
                        }
                        else
                        {
                            _horizontalProperty.Value = newHorizontalValue;
                            _verticalProperty.Value = newVerticalValue;
                        }
                    }
                }
            }
        }

        public ReadOnlyObservableCollection<IEnumValueItem> ShadowPresets
        {
            get
            {
                // Each read builds a new read-only wrapper around a fresh copy of _shadowPresets;
                // the Data setter reads it four times.
                return new ReadOnlyObservableCollection<IEnumValueItem>(new ObservableCollection<IEnumValueItem>(_shadowPresets));
            }
        }

        private int? GetShadowPresetValue(IPropertyValue horizontal, IPropertyValue vertical)
        {
            var horizontaldata = horizontal as IValueContainer;
            var verticaldata = vertical as IValueContainer;

            if (verticaldata?.Data != null)
            {
                if (horizontaldata?.Data != null)
                {
                    // The first table entry whose pair equals both child values decides the key.
                    // Both values are cast to int, so non-int data throws InvalidCastException.
                    foreach (KeyValuePair<int, Tuple<int, int>> element in _shadowPresetDictionary.Where(shadow => (shadow.Value.Item1 == (int)horizontaldata.Data) && (shadow.Value.Item2 == (int)verticaldata.Data)))
                    {
                        return element.Key;
                    }
                }
            }
            return null;

        }

        private CompositeCommand GetUndoRedoCommand(IPropertyValue oldHorizontalValue, IPropertyValue oldVerticalValue, IPropertyValue newHorizontalValue, IPropertyValue newVerticalValue)
        {
            
            // Builds one update command per child, each carrying the raw data of that child's old
            // and new value.
            CommonUpdatePropertyCommand horizontalCmd = new CommonUpdatePropertyCommand(GraphicObject, _horizontalProperty, _horizontalProperty?.GetFullName(), oldHorizontalValue.GetValueData(), newHorizontalValue.GetValueData(), FocusManager);
            CommonUpdatePropertyCommand verticalCmd = new CommonUpdatePropertyCommand(GraphicObject, _verticalProperty, _verticalProperty?.GetFullName(), oldVerticalValue.GetValueData(), newVerticalValue.GetValueData(), FocusManager);
            var undoableCommands = new List<UndoableCommand> { horizontalCmd, verticalCmd };

            // The description uses the localized undo/redo format, or "Change Value {0} [{1}]"
            // when none is found. For target T and property P it reads "Change Value T [P."
            // followed by the localized presets label and "]".
            return new CompositeCommand(undoableCommands)
            {
                Description = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Constants.Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", TargetObject.Name, Property.Name + "." + LocExtension.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + "PI_PRESETS"))
            };
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // After disposal the table and the item list are null, so Data and ShadowPresets must
            // not be read again.
            if (_shadowPresetDictionary != null)
            {
                _shadowPresetDictionary?.Clear();
                _shadowPresetDictionary = null;
            }
            _shadowPresets = null;

        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Child references are refreshed and Data is announced before the base handler runs.
            UpdateValueWithoutUndo();
            base.OnPropertyChanged(sender, e);
        }
        #endregion //Overrides

        #region Private Methods

        private void UpdateValueWithoutUndo()
        {
            // When the current pair maps to no preset, the child references are left as they are
            // and no Data notification is raised.
            if (Data == null)
            {
                return;
            }

            RefreshValue();
            OnPropertyChanged(()=> Data);
        }
        #endregion //Private Methods
    }
}
