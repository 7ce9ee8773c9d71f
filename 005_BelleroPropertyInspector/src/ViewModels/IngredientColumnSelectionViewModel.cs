/*
 * Keeps a list property of column definitions in step with two toggles. Switching
 * IsComparedValueVisible or IsComparedResultVisible on builds a ComparedValue or Different column
 * struct and appends it, and switching it off removes it again. Each added column goes into the
 * underlying ListValue and also gets a child view model, which is created inside a
 * BeginBuild/EndBuild bracket. Removal deletes the list entry and the matching item view model by
 * index. Static lookup tables turn a column's Name value into header text, a localization resource
 * key and a converter name. Edits to the whole value are recorded for undo before the property is
 * overwritten.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// A list view model whose entries are column structs identified by their Name child.
    /// UpdateItems only raises an items-changed notification, so the column methods add and remove
    /// child view models themselves instead of rebuilding them.
    /// </summary>
    public sealed class IngredientColumnSelectionViewModel : StructListPropertyViewModel
    {
        /// <summary>
        /// Item is the fallback item name and resource key when a column's Name cannot be mapped.
        /// Name is the child property every lookup keys on. Struct is the type given to column
        /// structs and nested structure properties.
        /// </summary>
        private const string ItemIdentifier = "Item";
        private const string NameIdentifier = "Name";
        private const string StructIdentifier = "Struct";
        /// <summary>
        /// Maps a column Name value to its Converter string. AddColumn reads it only for the
        /// Different column, which gets MapConverter.
        /// </summary>
        private static readonly Dictionary<string, string> ColumnConverterValues;
        /// <summary>
        /// Maps a column's Name value to its header text. The order of its keys also supplies the
        /// item names that CreateProperty produces when isSetIndexValue is true.
        /// </summary>
        private static readonly Dictionary<string, string> ColumnHeaderValues;
        /// <summary>
        /// Keyed by header text, which is the values of ColumnHeaderValues and not its keys. A
        /// lookup therefore passes through both tables, e.g. Different becomes Compared Result,
        /// which becomes PI_COMPAREDRESULT.
        /// </summary>
        private static readonly Dictionary<string, string> ColumnHeaderValuesLocalizationKeys;
        /// <summary>
        /// Filled lazily per instance on first use, then shared by every alignment property built
        /// afterwards.
        /// </summary>
        private List<IEnumValueItem> _horizontalAlignmentItems;
        /// <summary>
        /// Backing fields for the two toggles. RemoveComparedValueColumn writes
        /// _isComparedResultVisible directly.
        /// </summary>
        private bool _isComparedResultVisible;
        private bool _isComparedValueVisible;
        private List<IEnumValueItem> _verticalAlignmentItems;

        static IngredientColumnSelectionViewModel()
        {
            ColumnHeaderValues = new Dictionary<string, string>
            {
                { "Label", NameIdentifier },
                { "Value", "Value" },
                { "ComparedValue", "Compared Value" },
                { "Different", "Compared Result" }
            };

            ColumnHeaderValuesLocalizationKeys = new Dictionary<string, string>
            {
                { NameIdentifier, "PI_NAME" },
                { "Value", "PI_VALUE" },
                { "Compared Value", "PI_COMPAREDVALUE" },
                { "Compared Result", "PI_COMPAREDRESULT" }
            };

            ColumnConverterValues = new Dictionary<string, string>
            {
                { "ComparedValue", string.Empty },
                { "Different", "MapConverter" }
            };
        }

        public IngredientColumnSelectionViewModel(
            IProperty property,
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer,
             PropertyInspectorMetadata metadata)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,
                propertyMarkerContainer, unityContainer, metadata)
        {
        }

        public bool IsComparedResultVisible
        {
            get => _isComparedResultVisible;
            set
            {
                // SetProperty returns false when the value is unchanged, so setting the same value
                // twice never adds or removes a column.
                if (!SetProperty(ref _isComparedResultVisible, value))
                {
                    return;
                }

                if (_isComparedResultVisible)
                {
                    AddComparedResultColumn();
                }
                else
                {
                    RemoveComparedResultColumn();
                }
            }
        }

        public bool IsComparedValueVisible
        {
            get => _isComparedValueVisible;
            set
            {
                if (!SetProperty(ref _isComparedValueVisible, value))
                {
                    return;
                }

                if (_isComparedValueVisible)
                {
                    AddComparedValueColumn();
                }
                else
                {
                    RemoveComparedValueColumn();
                }
            }
        }

        public override IPropertyValue Value
        {
            get => Property.Value;
            set
            {
                // An equal value returns here, so no undo entry or modified event is produced.
                if (Equals(Property.Value, value))
                {
                    return;
                }

                // The undo entry is written before Property.Value is overwritten, because both
                // paths read Property.Value as the old state. If the focus manager supplies an
                // UpdateUndoStack delegate, that delegate records the change; otherwise a
                // CommonUpdatePropertyCommand carrying the old and new value data is pushed onto
                // UndoGroup.
                if (this.FocusManager?.UpdateUndoStack != null)
                {
                    this.FocusManager.UpdateUndoStack(this.GraphicObject, this.Property?.GetFullName(), this.Property.Value, value);
                }
                else
                {
                    UndoGroup.Push(new CommonUpdatePropertyCommand(this.GraphicObject, this.Property, this.Property.GetFullName(),
                        this.Property.Value.GetValueData(), value.GetValueData(), this.FocusManager), false, true);
                }

                // UpdatePropertyAndValue receives the new value before it is assigned. The
                // modified event is raised last, under the property's own name.
                UpdatePropertyAndValue(value);
                Property.Value = value;
                OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
            }
        }

        /// <summary>
        /// Raises the items-changed notification ahead of the base handling, so list views refresh
        /// on every property change.
        /// </summary>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateItems();
            RaiseBaseOnPropertyChanged(sender, e);
        }

        /// <summary>
        /// Builds one column struct and appends it, or does nothing if a column with the same Name
        /// is already in the list. For Different, the struct also carries a Converter and a
        /// ConverterParameter. The ConverterParameter holds a Pattern string and a Map struct of
        /// three strings, [0], [1] and [2], where [2] defaults to X.
        /// </summary>
        private void AddColumn(IngredientColumn ingredientColumn)
        {
            // Called before Property.Value is read as the column list, as both removal methods
            // also do.
            UpdatePropertyAndValue();

            var columnList = Property.Value as ListValue;

            var listContents = columnList?.Contents;

            // Duplicate check by Name: for example, when the list already holds a Different entry,
            // a second AddColumn(Different) returns here without changing anything.
            if (listContents != null && listContents.Select((value, index) => new { value, index })
                    .Any(content => content.value[NameIdentifier].ToString() == ingredientColumn.ToString()))
            {
                return;
            }

            // Title is Compared Value for the ComparedValue column and Compared Result for every
            // other column. Name stores the enum name, which later drives item naming, the
            // duplicate check and removal.
            var properties = new List<IProperty>
            {
                CreateProperty("Title",
                    ingredientColumn.Equals(IngredientColumn.ComparedValue)
                        ? ColumnHeaderValues[IngredientColumn.ComparedValue.ToString()]
                        : ColumnHeaderValues[IngredientColumn.Different.ToString()], Bindable.WriteOnly),
                CreateProperty("Width", "*"),
                CreateProperty(NameIdentifier, ingredientColumn.ToString()),
                CreateProperty("TitleLayoutOverride",             false),
                CreateProperty("TitleHorizontalAlignment",        (int)TextHorizontalAlignment.Left,
                    GetHorizontalAlignmentItems()),
                CreateProperty("TitleVerticalAlignment",          (int)TextVerticalAlignment.Center,
                    GetVerticalAlignmentItems()),
                CreateProperty("ContentLayoutOverride",           false),
                CreateProperty("ContentHorizontalAlignment",      (int)TextHorizontalAlignment.Left,
                    GetHorizontalAlignmentItems()),
                CreateProperty("ContentVerticalAlignment",        (int)TextVerticalAlignment.Center,
                    GetVerticalAlignmentItems()),
            };

            if (ingredientColumn.Equals(IngredientColumn.Different))
            {
                properties.Add(CreateProperty("Converter", ColumnConverterValues[ingredientColumn.ToString()]));

                // The Map entries are parented to the Map struct, and Pattern and Map are parented
                // to ConverterParameter, so each nested property points at its containing struct.
                var newItem = CreateProperty("[0]", string.Empty);
                var itemName = CreateProperty("[1]", string.Empty);
                var itemValue = CreateProperty("[2]", "X");

                var mapProperty = new Property("Map")
                {
                    Type = StructIdentifier,
                    Value = new PropertyCollectionCore(new List<IProperty> { newItem, itemName, itemValue }),
                };


                newItem.Parent = mapProperty;
                itemName.Parent = mapProperty;
                itemValue.Parent = mapProperty;

                var pattern = CreateProperty("Pattern", string.Empty);

                // Create the ConverterParameter values.
                var parameter = new PropertyCollectionCore(new List<IProperty> { pattern, mapProperty });

                var converterParameterProperty = new Property("ConverterParameter")
                {
                    Type = StructIdentifier,
                    Value = parameter,
                };

                pattern.Parent = converterParameterProperty;
                mapProperty.Parent = converterParameterProperty;

                properties.Add(converterParameterProperty);
            }

            var childValue = new PropertyCollectionCore(properties);

            // The Name child was created without a Parent, so CreateProperty names the item by the
            // key's position in ColumnHeaderValues. With keys enumerating in the order they were
            // added, ComparedValue gives item name 2 and Different gives 3. Children are parented
            // only after this call; parenting them first would make the item take the parent's
            // name instead.
            var item = CreateProperty(childValue, true);

            // The item and its direct children get their parents here; the nested Converter parts
            // were parented above.
            item.Parent = Property;

            foreach (var childProperty in properties)
            {
                childProperty.Parent = item;
            }

            // EndBuild runs in finally, so the build bracket is closed even if creating the child
            // view model or adding to the list throws.
            try
            {
                BeginBuild();

                CreateAndAddChildPropertyViewModel(item, item.Value);

                // The child view model already exists when the entry reaches the list. The
                // Property and Value notifications that follow make bindings read the list again.
                columnList?.Add(item);
                this.OnPropertyChanged(nameof(this.Property));
                this.OnPropertyChanged(nameof(this.Value));
                this.UpdateItems();
            }
            finally
            {
                EndBuild();
            }
        }

        private void AddComparedResultColumn()
        {
            AddColumn(IngredientColumn.Different);
        }

        private void AddComparedValueColumn()
        {
            AddColumn(IngredientColumn.ComparedValue);
        }

        /// <summary>
        /// Base-class item creation uses display names: with isSetIndexValue false, an item is
        /// named after its header text, e.g. Name value Label gives item name Name.
        /// </summary>
        protected override IProperty CreateProperty(IPropertyValue value, int? number = null)
        {
            return CreateProperty(value, false);
        }

        /// <summary>
        /// Each child's resource key comes from GetDisplayText, so every column gets its own
        /// localized label.
        /// </summary>
        protected override PropertyInspectorMetadata GetChildMetadata(IPropertyValue propertyValue)
        {
            return new PropertyInspectorMetadata(base.GetChildMetadata(propertyValue))
            {
                PropertyResourceKey = GetDisplayText(propertyValue),
            };
        }

        private IProperty CreateProperty(string name, int value, IEnumerable<IEnumValueItem> enumList)
        {
            return new Property(name)
            {
                Type = "Enum",
                Value = new EnumValue(value, enumList),
            };
        }

        /// <summary>
        /// Names a column struct. If the Name child has a parent, the parent's name is used.
        /// Otherwise the Name string is mapped through ColumnHeaderValues, giving either the header
        /// text or, with isSetIndexValue, the key's index. Anything unmapped stays Item, and the
        /// result is always a Struct parented to Property.
        /// </summary>
        private IProperty CreateProperty(IPropertyValue value, bool isSetIndexValue = false)
        {
            var itemType = ItemIdentifier;

            var collectionContents = value.Children;
            var columnHeaderProperty =
                (collectionContents)?.Where(x => x.Name.Equals(NameIdentifier)).FirstOrDefault();

            if (columnHeaderProperty != null)
            {
                if (columnHeaderProperty.Parent != null)
                {
                    itemType = columnHeaderProperty.Parent.Name;
                }
                else
                {
                    var columnHeaderKey =
                        ((columnHeaderProperty.Value as StringValue))?.Value;

                    if (!string.IsNullOrEmpty(columnHeaderKey) &&
                        ColumnHeaderValues.ContainsKey(columnHeaderKey))
                    {
                        // Index form: for example, Value gives 1 when keys enumerate in the order
                        // they were added. Invariant culture keeps the digits independent of
                        // locale.
                        itemType = isSetIndexValue
                            ? Convert.ToString(ColumnHeaderValues.Keys.ToList().IndexOf(columnHeaderKey),
                                System.Globalization.CultureInfo.InvariantCulture)
                            : ColumnHeaderValues[columnHeaderKey];
                    }
                }
            }

            return new Property(itemType)
            {
                Type = StructIdentifier,
                Value = value,
                Parent = Property
            };
        }

        private IProperty CreateProperty(string name, bool value)
        {
            return new Property(name)
            {
                Type = "Bool",
                Value = new BoolValue(value),
            };
        }

        private IProperty CreateProperty(string name, string value, Bindable bindable = Bindable.WriteOnly)
        {
            return new Property(name)
            {
                Type = "String",
                Value = new StringValue(value),
                Bindable = bindable,
            };
        }

        /// <summary>
        /// Resolves a column's localization key by going from the Name value to the header text to
        /// the PI_ key, e.g. Value gives PI_VALUE. A missing, empty or unmapped Name gives Item.
        /// </summary>
        private string GetDisplayText(IPropertyValue value)
        {
            var itemType = ItemIdentifier;

            var collectionContents = value.Children;
            var columnHeaderProperty =
                (collectionContents)?.Where(x => x.Name.Equals(NameIdentifier)).FirstOrDefault()?.Value;

            var columnHeaderKey =
                ((columnHeaderProperty as StringValue))?.Value;

            if (!string.IsNullOrEmpty(columnHeaderKey) &&
                ColumnHeaderValues.ContainsKey(columnHeaderKey) &&
                ColumnHeaderValuesLocalizationKeys.ContainsKey(ColumnHeaderValues[columnHeaderKey]))
            {
                itemType = ColumnHeaderValuesLocalizationKeys[ColumnHeaderValues[columnHeaderKey]];
            }

            return itemType;
        }

        /// <summary>
        /// Returns the HorizontalAlignment items for localized labeled display.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetHorizontalAlignmentItems()
        {
            // Built once on first use. Each enum member becomes an item with its numeric value and
            // its member name in both text fields.
            if (_horizontalAlignmentItems == null)
            {
                _horizontalAlignmentItems = new List<IEnumValueItem>();
                foreach (var value in Enum.GetValues(typeof(TextHorizontalAlignment)))
                {
                    _horizontalAlignmentItems.Add(new EnumValueItem((int)value, value.ToString(), value.ToString(), null));
                }
            }
            return _horizontalAlignmentItems;
        }

        /// <summary>
        /// VerticalAlignmentの翻訳済みアイテム取得用
        /// </summary>
        private IEnumerable<IEnumValueItem> GetVerticalAlignmentItems()
        {
            // Same lazy caching as the horizontal list, one item per TextVerticalAlignment member.
            if (_verticalAlignmentItems == null)
            {
                _verticalAlignmentItems = new List<IEnumValueItem>();
                foreach (var value in Enum.GetValues(typeof(TextVerticalAlignment)))
                {
                    _verticalAlignmentItems.Add(new EnumValueItem((int)value, value.ToString(), value.ToString(), null));
                }
            }
            return _verticalAlignmentItems;
        }

        /// <summary>
        /// Works in the reverse order of AddColumn: the list entry goes first, then the item view
        /// model at the same index.
        /// </summary>
        private void RemoveComparedResultColumn()
        {
            UpdatePropertyAndValue();

            // The compared-result column is located by its Name, since it may sit at index 2 or 3.
            if (!(Property.Value is ListValue list) || list.Contents == null)
            {
                return;
            }

            var resultIndex = list.Contents.Select((value, i) => new { value, i })
                .Where(content => content.value[NameIdentifier].ToString() == IngredientColumn.Different.ToString())
                .Select(content => content.i).DefaultIfEmpty(-1).First();
            if (resultIndex < 0)
            {
                return;
            }

            // Only the compared-result column is removed; notifications follow so bound views
            // update before the item view model goes.
            list.RemoveAt(resultIndex);
            this.OnPropertyChanged(nameof(this.Property));
            this.OnPropertyChanged(nameof(this.Value));

            // The guard skips view-model removal when no item exists at that index; the list
            // change stays in place.
            if (Items.Count > resultIndex)
            {
                RemoveItemAt(resultIndex);
            }
            UpdateItems();
        }

        /// <summary>
        /// Hiding the compared value truncates the list to its first two entries, which also drops
        /// any compared-result column that follows it.
        /// </summary>
        private void RemoveComparedValueColumn()
        {
            UpdatePropertyAndValue();

            // Nothing happens when the value is not a ListValue or already holds two or fewer
            // entries.
            if (!(Property.Value is ListValue list) || list.Count <= 2)
            {
                return;
            }

            list.Count = 2;
            this.OnPropertyChanged(nameof(this.Property));
            this.OnPropertyChanged(nameof(this.Value));
            // The field is cleared directly instead of through IsComparedResultVisible, whose
            // setter would call RemoveComparedResultColumn on a list that is already truncated.
            // The notification keeps the toggle's binding in step.
            if (_isComparedResultVisible)
            {
                _isComparedResultVisible = false;
                this.OnPropertyChanged(nameof(this.IsComparedResultVisible));
            }

            if (Items.Count > 2)
            {
                // Index 3 is removed before index 2, so removing the earlier item cannot shift the
                // later one. With four items both compared columns go; with three, only index 2
                // goes.
                if (Items.Count == 4)
                {
                    RemoveItemAt(3);
                }

                RemoveItemAt(2);
            }
            UpdateItems();
        }

        /// <summary>
        /// Only raises the items-changed notification and reports success; it does not rebuild
        /// child view models.
        /// </summary>
        protected override bool UpdateItems()
        {
            OnItemsChanged();
            return true;
        }
    }
}
