/*
 * Binding source for a driver's equipment, stored as a dictionary with Name, Expression and
 * DriverId entries. SynchronizeSourceObject resolves that dictionary to an equipment object: by
 * name when Expression is -1, otherwise by driver ID and index. After a successful name lookup it
 * writes the resolved IDs back. Synchronize then flags the target property with an error if
 * nothing was found, and GetSaveDictionary turns ID references back into name references for
 * saving.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Properties;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.Binding.Driver
{
    [Serializable]
    internal sealed class DriverBindingSource : BindingSource, IDriverBindingSource
    {
        private IPropertyObject _sourceObject;
        private IProperty _sourceProperty;

        public DriverBindingSource(IDictionary<string, object> data)
        {
            SetSourceValue(data, false);
        }

        public object Data => ElementName;

        public string ElementName
        {
            get
            {
                if (SourceObject != null)
                {
                    return SourceObject.Name;
                }
                // Unresolved sources show the stored name with an "[undefined]" prefix, so the
                // display still names what the binding asked for.
                return "[undefined]" + SourceValue["Name"];
            }
        }

        public IPropertyObject SourceObject
        {
            get => _sourceObject;
            set => _sourceObject = value;
        }

        public IProperty SourceProperty
        {
            get => _sourceProperty;
            set => _sourceProperty = value;
        }

        public string SourcePropertyType
        {
            get
            {
                // Stays empty while no source property is set.
                string propertyType = string.Empty;
                if (SourceProperty != null)
                {
                    propertyType = BindingMapper.GetPropertyType(SourceProperty, TargetService);
                }

                return propertyType;
            }
        }

        public IBindingSource Clone()
        {
            return new DriverBindingSource(SourceValue.ToDictionary());
        }

        /// <summary>
        /// Saved data refers to equipment by name rather than by ID. When Expression and DriverId
        /// both parse to values other than -1, Name becomes the current equipment name and
        /// Expression becomes -1. For example, Expression 3 and DriverId 2 for equipment "Pump1"
        /// save Name "Pump1", Expression -1, DriverId 2.
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var saveDictionary = SourceValue.ToDictionary();

            int expression;

            if (saveDictionary.ContainsKey("Expression"))
            {
                if (int.TryParse(saveDictionary["Expression"].ToString(), out expression))
                {
                    if (expression != -1)
                    {
                        // DriverId is read from SourceValue, so a value with Expression but no
                        // DriverId entry throws here.
                        if (int.TryParse(SourceValue["DriverId"].ToString(), out int driverID))
                        {
                            if (driverID != -1)
                            {
                                IEquipment equipment = DriverService.GetEquipment(driverID, expression);
                                if (equipment != null)
                                {
                                    saveDictionary["Name"] = equipment.Name;
                                }
                                // Expression is set to -1 even when the equipment is not found, so
                                // the old stored name is saved as the reference.
                                saveDictionary["Expression"] = -1;
                            }
                        }
                    }
                }
            }

            return saveDictionary;
        }

        public void Synchronize()
        {
            // Resolution comes first so the error check below sees the current SourceObject.
            SynchronizeSourceObject();

            if (TargetProperty == null)
            {
                return;
            }

            // Error when the equipment is not found; None otherwise, which clears an earlier error.
            ErrorLevels level = ErrorLevels.None;
            if (SourceObject == null)
            {
                level = ErrorLevels.ERROR;
            }
            (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(level, "ERROR_MESSAGE_UNDEFINED", TargetProperty.Name));
        }

        public IPropertyObject SynchronizeSourceObject()
        {
            // Both default to 0, so a value without an Expression entry is looked up as index 0 of
            // driver 0.
            int index = 0;
            int driverID = 0;

            // A null or empty value leaves SourceObject as it was from the previous resolution.
            if (SourceValue != null && SourceValue.Any())
            {
                if (SourceValue.ContainsKey("Expression"))
                {
                    int.TryParse(SourceValue["DriverId"].ToString(), out driverID);
                    int.TryParse(SourceValue["Expression"].ToString(), out index);
                }
                IEquipment item;
                if (index == -1)
                {
                    item = DriverService?.GetEquipmentBasedOnName(SourceValue["Name"].ToString());
                    if (item !=null)
                    {
                        var saveDictionary = SourceValue.ToDictionary();
                        saveDictionary["Expression"] = item.ID;
                        // Equipment without a driver parent stores a DriverId of 0, which the
                        // next sync reads as driver 0.
                        saveDictionary["DriverId"] = (object)(item.Parent as IDriver)?.ID ?? 0;
                        // Writing the IDs back means the next call takes the ID branch instead of
                        // searching by name.
                        SetSourceValue(saveDictionary);
                    }
                }
                else
                {
                    item = DriverService?.GetEquipment(driverID, index);
                }

                if (item == null)
                {
                    SourceObject = null;
                }
                else
                {
                    SourceObject = item;
                }
            }

            return SourceObject;
        }

        /// <summary>
        /// References are dropped only on an explicit dispose, before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _sourceObject = null;
                _sourceProperty = null;
            }

            base.Dispose(disposing);
        }
    }
}
