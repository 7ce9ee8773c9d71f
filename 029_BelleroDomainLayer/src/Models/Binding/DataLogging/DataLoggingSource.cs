/*
 * Ties a target property to a data-logging group, keeping its raw key/value pairs in SourceValue.
 * Synchronize resolves the group from the numeric "Expression" id, or by "Name" when that id is
 * -1, and writes a found id back. It then looks up the named "Property" on that group and records
 * an error entry on the target property. GetSaveDictionary reverses this for saving: it replaces a
 * real id with the group's name and sets "Expression" to -1, so a saved source is resolved by name
 * when it is synchronized again.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;
using System;

namespace Bellero.DomainLayer.Models.Binding.DataLogging
{
    [Serializable]
    internal sealed class DataLoggingSource : BindingSource
        , IDataLoggingBindingSource
    {
        public DataLoggingSource
            (IDictionary<string, object> data)
        {
            SetSourceValue(data, false);
        }

        #region Properties

        public object Data
        {
            // Data returns the display name text, not the resolved group object.
            get { return ElementName; }
        }

        public string ElementName
        {
            get
            {
                // Without a resolved group the stored "Name" is shown with a prefix, e.g. Name
                // "Temp" gives "[undefined]Temp".
                return SourceObject != null ? SourceObject.Name : "[undefined]" + SourceValue["Name"];
            }
        }

        private IPropertyObject _sourceObject;

        public IPropertyObject SourceObject
        {
            get
            {
                return _sourceObject;
            }
            set
            {
                _sourceObject = value;
            }
        }

        private IProperty _sourceProperty;

        public IProperty SourceProperty
        {
            get { return _sourceProperty; }
            set { _sourceProperty = value; }
        }

        public string SourcePropertyType
        {
            get
            {
                string sourcePropertyType = string.Empty;
                if (SourceProperty != null)
                {
                    // Empty string when no property is resolved; otherwise the type text comes
                    // from BindingMapper for this target service.
                    sourcePropertyType = BindingMapper.GetPropertyType(SourceProperty, TargetService);
                }
                return sourcePropertyType;
            }
        }

        #endregion

        #region Methods

        #region Public methods

        public IBindingSource Clone()
        {
            // The clone starts from the raw values only; SourceObject and SourceProperty are not
            // carried over and are set by Synchronize.
            return new DataLoggingSource(SourceValue.ToDictionary());
        }

        public override IDictionary<string, object> GetSaveDictionary()
        {
            var value = SourceValue.ToDictionary();
            int expression;
            // Only a parsable id other than -1 is rewritten: Expression "7" for a group named
            // "Line1" saves Name "Line1" and Expression -1. If no group 7 is found, the old Name
            // stays but Expression still becomes -1.
            if (value.ContainsKey("Expression") && int.TryParse(value["Expression"].ToString(), out expression) && expression != -1)
            {
                var group = TargetService.DataLoggingService.FindLoggingGroupByID(expression);
                if (group != null)
                {
                    value["Name"] = group.Name;
                }
                value["Expression"] = -1;
            }
            return value;
        }

        public void Synchronize()
        {
            // Order matters: the property lookup reads the SourceObject set by the first call.
            SynchronizeSourceObject();
            SynchronizeSourceProperty();
            // An entry is added whenever a target property exists: Error when no group was found,
            // None after a successful resolve, which clears an earlier error.
            if (TargetProperty != null)
            {
                ErrorLevels errorLevel = ErrorLevels.None;
                if (SourceObject == null)
                    errorLevel = ErrorLevels.Error;
                (TargetProperty as IBindableProperty)
                    ?.AddError(
                        new Bellero.DomainLayer.Interface.Models.Validations.ErrorIdentifier(errorLevel, "ERROR_MESSAGE_UNDEFINED", TargetProperty.Name));
            }
        }

        public IPropertyObject SynchronizeSourceObject()
        {
            // A missing or unparsable "Expression" leaves 0, so the group is looked up by id 0
            // rather than by name.
            int group = 0;
            if (SourceValue != null && SourceValue.Any())
            {
                if (SourceValue.ContainsKey("Expression"))
                {
                    int.TryParse(SourceValue["Expression"].ToString(), out group);
                }

                ILoggingGroup identifier;
                if (group == -1)
                {
                    // -1 marks a source saved by name; on success the real id is written back, so
                    // later calls look it up by id.
                    identifier = TargetService?.DataLoggingService?.FindLoggingGroupByName(SourceValue["Name"].ToString());
                    if (identifier != null)
                    {
                        var dict = SourceValue.ToDictionary();
                        dict["Expression"] = identifier.Id;
                        SetSourceValue(dict);
                    }
                }
                else
                {
                    identifier = TargetService?.DataLoggingService?.FindLoggingGroupByID(group);
                }
                if (identifier == null)
                    SourceObject = null;
                else
                    SourceObject = identifier;
            }
            // With a null or empty SourceValue nothing is resolved and the previous SourceObject
            // is returned unchanged.
            return SourceObject;
        }

        public void SynchronizeSourceProperty()
        {
            var pName = string.Empty;
            if (SourceValue.ContainsKey("Property"))
            {
                pName = SourceValue["Property"].ToString();
            }
            // A property that is not found clears any earlier SourceProperty.
            SourceProperty = null;
            if (SourceObject != null && !string.IsNullOrWhiteSpace(pName))
            {
                // Exact, case-sensitive name match; the first match wins.
                var property = SourceObject.Properties.FirstOrDefault((x) => x.Name == pName.ToString());
                if (property != null)
                {
                    SourceProperty = property;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SourceObject = null;
                SourceProperty = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        #endregion
    }
}
