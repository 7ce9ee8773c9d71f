/*
 * Keeps a registry of driver binding sources grouped by the equipment they point at, and rewrites
 * them when equipment is modified or removed. Create reads Expression, DriverId and Name from a
 * new binding's source value. It looks the equipment up by name when Expression is -1 and by
 * driver and index otherwise, then files the source under the equipment ID when found or under id
 * -1 plus the name when not. A removal event re-keys an id entry to its name and sets Expression
 * to -1, and a modification event moves a matching name entry back to the equipment ID.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Services;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.Binding.Driver
{
    internal sealed class DriverBindingImp:IBindingImp
    {
        private IDriverService _driverService;
        /// <summary>
        /// The key carries the equipment ID for resolved equipment, or id -1 with the equipment
        /// name for unresolved equipment.
        /// </summary>
        public Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> DeviceSourceCollection;

        public DriverBindingImp(IServiceEventHandler eventHandler)
        {
            _driverService = DomainServiceLocator.Default.Resolve<IDriverService>();
            DeviceSourceCollection = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(new VariablePairCollectionComparer());
            // A modified equipment can make sources waiting under its name resolvable, which
            // UpdateSourceOnRename handles.
            eventHandler?.Subscribe<DriverModifiedBindingEvent>(x => UpdateSourceOnRename(x.EventArgs));
            eventHandler?.Subscribe<DriverRemoveBindingEvent>(x => DeleteSource(x.EventArgs));
        }

        public void Clear()
        {
            DeviceSourceCollection.Clear();
        }
        public IBinding Create(IDictionary<string, object> data)
        {
            Func<IDictionary<string, object>, DriverBinding> creator = (aData) => new DriverBinding(aData);
            if (DeviceSourceCollection == null)
            {
                DeviceSourceCollection = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(new VariablePairCollectionComparer());
            }
            DriverBinding binding = creator(data);
            IReadOnlyDictionary<string, object> value = binding.Source?.SourceValue;
            // A binding without a source or source value cannot be filed and is rejected before
            // the map changes.
            if (value == null)
            {
                throw new ArgumentException("Invalid binding data");
            }

            BindingSourceKeyValuePair key = new BindingSourceKeyValuePair();
            // A value that fails to parse leaves 0, so an unreadable Expression is treated as
            // index 0 rather than as a name reference; a missing key or null value throws before
            // parsing.
            int.TryParse(value["Expression"].ToString(), out int expression);
            int.TryParse(value["DriverId"].ToString(), out int id);
            string name = value["Name"].ToString();
            IEquipment equipment;

            // For example, Expression "-1" with Name "Pump1" searches by name, while Expression
            // "3" with DriverId "2" asks for equipment 3 of driver 2.
            if (expression == -1)
            {
                equipment = _driverService.GetEquipmentBasedOnName(name);
            }
            else
            {
                equipment = _driverService.GetEquipment(id, expression);
            }

            // Unfound equipment is filed under (-1, name), so a later modification event carrying
            // that name can move it to the equipment ID.
            if (equipment == null)
            {
                key.Id = -1;
                key.Name = name;
            }
            else
            {
                key.Id = equipment.ID;
            }

            // A second binding to the same equipment is appended to that entry's existing list.
            if (DeviceSourceCollection.ContainsKey(key))
            {
                DeviceSourceCollection[key].Add(binding.Source);
            }
            else
            {
                DeviceSourceCollection.Add(key, new WeakCollection<IBindingSource>() { binding.Source });
            }
            return binding;
        }

        public IBindingSource CreateBindingSource(IDictionary<string, object> data)
        {
            return new DriverBindingSource(data);
        }

        public void SynchronizeAll()
        {
            if (DeviceSourceCollection == null || DeviceSourceCollection.Count <= 0)
            {
                return;
            }

            foreach (KeyValuePair<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> keyValuePairs in DeviceSourceCollection)
            {
                foreach (IBindingSource bindingSource in keyValuePairs.Value)
                {
                    bindingSource.Synchronize();
                }
            }
        }

        private void DeleteSource(Dictionary<int, string> ids)
        {
            foreach (KeyValuePair<int, string> pointdataItem in ids)
            {
                BindingSourceKeyValuePair keyValuePair = new BindingSourceKeyValuePair() { Id = pointdataItem.Key };
                // Equipment with no sources filed under its ID is skipped.
                if (DeviceSourceCollection == null || !DeviceSourceCollection.ContainsKey(keyValuePair) || DeviceSourceCollection[keyValuePair] == null)
                {
                    continue;
                }
                WeakCollection<IBindingSource> bingingSources = DeviceSourceCollection[keyValuePair];
                // The entry must be removed while the key still holds the old ID; only then is the
                // same key object turned into the name key.
                DeviceSourceCollection.Remove(keyValuePair);
                keyValuePair.Name = pointdataItem.Value;
                keyValuePair.Id = -1;
                foreach (var bindingSource in bingingSources)
                {
                    if (bindingSource.SourceValue != null)
                    {
                        var dic = bindingSource.SourceValue.ToDictionary();
                        dic["Name"] = pointdataItem.Value;
                        // Expression -1 marks each source as a name reference to the removed
                        // equipment, and DriverId is left as it was.
                        dic["Expression"] = -1;
                        bindingSource.SetSourceValue(dic);
                    }
                }
                // An existing list under that name is overwritten, not merged.
                if (DeviceSourceCollection.ContainsKey(keyValuePair))
                {
                    DeviceSourceCollection[keyValuePair] = bingingSources;
                }
                else
                {
                    DeviceSourceCollection.Add(keyValuePair, bingingSources);
                }
            }
        }
        private void UpdateSourceOnRename(IEnumerable<IEquipment> equipments)
        {
            foreach (IEquipment equipmentItem in equipments)
            {
                // Only equipment whose parent is a driver is processed, because the driver ID is
                // written into each source below.
                IDriver driver = equipmentItem.Parent as IDriver;

                if (DeviceSourceCollection == null || driver == null)
                {
                    continue;
                }

                // Looks only for sources waiting under the equipment's current name with id -1.
                BindingSourceKeyValuePair keyValuePair = new BindingSourceKeyValuePair() { Id = -1, Name = equipmentItem.Name };
                if (DeviceSourceCollection.ContainsKey(keyValuePair) && DeviceSourceCollection[keyValuePair] != null)
                {
                    WeakCollection<IBindingSource> bindingSources = DeviceSourceCollection[keyValuePair];

                    foreach (IBindingSource bindingSource in bindingSources)
                    {
                        if (bindingSource.SourceValue != null)
                        {
                            var dic = bindingSource.SourceValue.ToDictionary();
                            dic["Name"] = equipmentItem.Name;
                            dic["Expression"] = equipmentItem.ID;
                            // All three values are rewritten so the source becomes an ID
                            // reference; equipment 3 of driver 2 named "Pump1" gives Name "Pump1",
                            // Expression 3 and DriverId 2.
                            dic["DriverId"] = driver.ID;
                            bindingSource.SetSourceValue(dic);
                        }
                    }
                    // The name entry is dropped after its sources are updated, and the same list
                    // object is reused under the ID key.
                    DeviceSourceCollection.Remove(keyValuePair);
                    BindingSourceKeyValuePair idKeyPair = new BindingSourceKeyValuePair() { Id = equipmentItem.ID };
                    // An existing id entry keeps its sources and gains those from the name-keyed
                    // collection.
                    if (DeviceSourceCollection.ContainsKey(idKeyPair))
                    {
                        foreach (IBindingSource bindingSource in bindingSources)
                        {
                            DeviceSourceCollection[idKeyPair].Add(bindingSource);
                        }
                    }
                    else
                    {
                        DeviceSourceCollection.Add(idKeyPair, bindingSources);
                    }
                }
            }
        }
    }
}
