/*
 * Presents an integer property as a combo box: a "global range" entry at index 0, then one
 * "Channel N" entry per element of the graphic object's Channels list. The list is built only when
 * the edited property is named DataSource; for such a property the view model also listens to
 * UpdateChannelDataSourceEvent and rebuilds the list when the channel count changes. Picking an
 * entry stores its index as the property value through SetData. SetData writes the value to the
 * graphic object, records undo and raises modification notices. Dispose unsubscribes from the
 * event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Constants;
using Constants = Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;

using BRASANO.MiviTia.Interfaces.Internal;

using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    public sealed class DataSourceIntToEnumViewModel : AbstractPropertyViewModel
    {
        private IEventAggregator _aggregator;
        /// <summary>
        /// Name of the sibling list property whose element count sets how many channel entries are
        /// offered.
        /// </summary>
        private const string Channels = "Channels";
        /// <summary>
        /// Only a property with this name gets channel entries and the channel-count subscription.
        /// </summary>
        private const string DataSource = "DataSource";
        /// <summary>
        /// Text of the selected entry; it is always taken from items, so its position in items is
        /// the stored value.
        /// </summary>
        private string comboBoxSelectedItem;
        private SubscriptionToken dataSourceEventToken;
        private IPropertyObject graphicObject;
        private List<string> items;
        private IProperty property;

        public DataSourceIntToEnumViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // Both fields must be set before SetInitialPropertyValue, which reads them to build
            // the list.
            this.property = property;
            this.graphicObject = graphicObj;
            ComboBoxSelectionChangedCommand = new DelegateCommand<object>(ComboBoxSelectionChanged);
            SetInitialPropertyValue();
            _aggregator = unityContainer.Resolve<IEventAggregator>();
            if (this.property.Name == DataSource)
            {
                // The payload is the new channel count. The token is kept so Dispose can remove
                // this handler.
                dataSourceEventToken = _aggregator.GetEvent<UpdateChannelDataSourceEvent>()?.Subscribe(x => this.SetValuesForDataSource(x));
            }
        }

        /// <summary>
        /// Gets the Channel Text from Resource File.
        /// </summary>
        public string Channel => LocExtension.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + "PI_CHANNEL") ?? "Channel";

        /// <summary>
        /// Gets the GlobalRange Text from Resource File.
        /// </summary>
        public string GlobalRange => LocExtension.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + "GLOBALRANGE") ?? "GlobalRange";

        public override void UpdateItemsOnLanguageChange()
        {
            this.SetInitialPropertyValue();
        }

        /// <summary>
        /// Items holds the global entry plus one per channel, so the list is rebuilt only when the
        /// count differs. For example, with 3 channels there are 4 items and x = 3 does nothing.
        /// With x = 2 the list becomes GlobalRange, Channel 1, Channel 2; a stored value of 3 is
        /// then out of range and is reset to 0.
        /// </summary>
        private void SetValuesForDataSource(int x)
        {
            if (Items.Count - 1 != x)
            {
                Items = new List<string>();
                Items.Add(GlobalRange);
                for (int i = 1; i <= x; i++)
                {
                    items.Add(Channel + " " + i.ToString(CultureInfo.InvariantCulture));
                }

                if (Data == null)
                {
                    return;
                }

                int res;
                // If parsing fails, res stays 0, which selects the global entry.
                int.TryParse(Data.ToString(), out res);
                int index = res < items.Count ? res : 0;
                // createUndoCommand is false, so this automatic correction is not pushed as a user
                // step on the undo stack.
                SetData(index, false);
                ComboBoxSelectedItem = items[index];
                OnPropertyChanged("Items");
            }
        }

        public string ComboBoxSelectedItem
        {
            get
            {
                return comboBoxSelectedItem;
            }

            set
            {
                SetProperty(ref comboBoxSelectedItem, value);
                OnPropertyChanged("ComboBoxSelectedItem");
            }
        }

        public DelegateCommand<object> ComboBoxSelectionChangedCommand { get; set; }

        /// <summary>
        /// Yields null when the property value is not an IValueContainer, and SetData then does
        /// nothing.
        /// </summary>
        public override object Data
        {
            get
            {
                var enumValueType = Property.Value as IValueContainer;
                return enumValueType?.Data;
            }

            set
            {
                SetData(value);
            }
        }

        /// <summary>
        /// Acts only when a current value exists and differs from the new one. The order matters:
        /// old and new values are captured first, then the graphic object is updated, then undo is
        /// recorded, then Property.Value is set. The undo step uses the focus manager's
        /// UpdateUndoStack delegate when it has one; otherwise a CommonUpdatePropertyCommand is
        /// pushed onto UndoGroup.
        /// </summary>
        private void SetData(object value, bool createUndoCommand = true)
        {
            if (Data != null && !object.Equals(Data, value))
            {
                IPropertyValue oldPropertyValue = PropertyHelper.GetPropertyValue(Data, Type);

                IPropertyValue newPropertyValue = PropertyHelper.GetPropertyValue(value, Type);

                IsValueChangedFromPropertyInspector = true;

                ////For special cases where previous value need to be preset.
                this.UpdatePropertyAndValue(newPropertyValue);

                GraphicObject.SetPropertyValue(Property, newPropertyValue);

                if (Property == null)
                {
                    return;
                }

                if (UndoGroup != null && createUndoCommand)
                {
                    if (FocusManager?.UpdateUndoStack != null)
                    {
                        FocusManager.UpdateUndoStack(GraphicObject, Property.GetFullName(), oldPropertyValue, newPropertyValue);
                    }
                    else
                    {
                        var cmd = new CommonUpdatePropertyCommand(
                            GraphicObject,
                            Property, 
                            Property.GetFullName(), 
                            UndoRedoHelper.GetValueData(oldPropertyValue),
                            UndoRedoHelper.GetValueData(newPropertyValue), 
                            FocusManager);
                        UndoGroup.Push(cmd, false, false);
                    }
                }

                Property.Value = newPropertyValue;

                if (Property.Parent != null)
                {
                    // A nested property reports its change under its parent's name with a "P_"
                    // prefix and sets IsChecked; a top-level property reports under its own name.
                    string parentName = "P_" + Property.Parent.Name;
                    this.OnPropertyModified(new PropertyChangedEventArgs(parentName));
                    IsChecked = true;
                }
                else
                {
                    IsChecked = false;
                    this.OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                }
            }
        }
        
        public List<string> Items
        {
            get
            {
                return items;
            }

            set
            {
                SetProperty(ref items, value);
            }
        }

        #region ErrorHandling Implementation

        /// <summary>
        /// Supplies errors only for the combo box binding and returns null for any other name. It
        /// first looks up a dotted path built from the property and its ancestors, leaving out any
        /// element whose parent is a StructList. Aggregate puts each later element in front, so the
        /// sequence [a, b] gives "b.a". If that path has no errors, it looks up the property's full
        /// name instead.
        /// </summary>
        public override IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == "ComboBoxSelectedItem")
            {
                string name = Property.AncestorsAndSelf().Where(x => (x.Parent?.Type ?? string.Empty) != "StructList").Select(x => x.Name).Aggregate((s, ss) => ss + "." + s).TrimStart(".".ToCharArray());
                IEnumerable errors = (this.TargetObject as INotifyDataErrorInfo)?.GetErrors(name);
                if (errors != null && errors.Cast<object>().Any())
                {
                    return (this.TargetObject as INotifyDataErrorInfo)?.GetErrors(name);
                }

                return (this.TargetObject as INotifyDataErrorInfo)?.GetErrors(Property.GetFullName());
            }

            return null;
        }

        #endregion ErrorHandling Implementation

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            ComboBoxSelectionChangedCommand = null;
            OnPropertyChanged("ComboBoxSelectionChangedCommand");
            items = null;
            // Removes the handler registered in the constructor using the stored token.
            _aggregator.GetEvent<UpdateChannelDataSourceEvent>()?.Unsubscribe(dataSourceEventToken);
            dataSourceEventToken = null;
        }

        /// <summary>
        /// Any change on the underlying model re-raises Data and the selected text, then realigns
        /// the selection with the stored index.
        /// </summary>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            OnPropertyChanged(() => Data);
            OnPropertyChanged(() => ComboBoxSelectedItem);
            UpdateSelectedItem();
        }

        /// <summary>
        /// Turns the selected text back into an index by taking the first entry that starts with
        /// it. For example, "Channel 2" gives 2, and the Data setter then stores that index.
        /// </summary>
        private void ComboBoxSelectionChanged(object args)
        {
            if (comboBoxSelectedItem == null)
            {
                return;
            }

            Data = Items.FindIndex(x => x.StartsWith(comboBoxSelectedItem, StringComparison.Ordinal));
        }

        /// <summary>
        /// Always starts from an empty list, so a property not named DataSource, or one without a
        /// Channels list, gets no entries. The localized channel word is read once and reused for
        /// every entry. For example, 2 channels give GlobalRange, Channel 1, Channel 2.
        /// </summary>
        private void SetInitialPropertyValue()
        {
            items = new List<string>();
            if (property.Name == DataSource)
            {
                var channel = graphicObject?.Properties?.FirstOrDefault(p => p.Name == Channels)?.Value as ListValue;
                if (channel != null)
                {
                    items.Capacity = channel.Count + 1;
                    items.Add(GlobalRange);
                    var localizedChannel = Channel;
                    items.AddRange(Enumerable.Range(1, channel.Count).Select((i) => localizedChannel + " " + i.ToString(CultureInfo.InvariantCulture)));
                }
            }

            UpdateSelectedItem();
            OnPropertyChanged("Items");
        }

        /// <summary>
        /// The stored value is used as a position in the list. A value that cannot be parsed counts
        /// as 0, and a value at or past the end falls back to the first entry.
        /// </summary>
        private void UpdateSelectedItem()
        {
            if (items != null && items.Count > 0)
            {
                int data = 0;
                int.TryParse(Data?.ToString(), out data);
                ComboBoxSelectedItem = data < items.Count ? items[data] : items[0];
            }
        }
    }
}
