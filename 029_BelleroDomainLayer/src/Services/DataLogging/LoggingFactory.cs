using System;
using Bellero.SharedInterfaces.Extensions;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Services.DataLogging
{
    using Bellero.DomainLayer.Constants;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.DataLogging;
    using Bellero.DomainLayer.Interface.Services.DataLogging;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Models.DataLogging;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Logging factory class to create instances of logging group and record
    /// </summary>
    public class LoggingFactory : ILoggingFactory
    {
        /// <summary>
        /// Event manager to publish events
        /// </summary>
        private static IEventPublisher _eventPublisher;

        /// <summary>
        /// Factory to create model properties
        /// </summary>
        private static ILoggingPropertyFactory _propertyFactory;

        /// <summary>
        /// Expression computing service
        /// </summary>
        private static IScriptAccessService _scriptService;

        /// <summary>
        /// Factory to create model properties for screen design
        /// </summary>
        private IPropertyFactory _propFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingFactory"/> class.
        /// </summary>
        /// <param name="propertyFactory">Logging property factory instance</param>
        /// <param name="propFactory">Screen design logging property factory instance</param>
        /// <param name="scriptService">Script service instance</param>
        /// <param name="eventPublisher">Event manager to publish events</param>
        public LoggingFactory(ILoggingPropertyFactory propertyFactory, IPropertyFactory propFactory, IScriptAccessService scriptService, IEventPublisher eventPublisher)
        {
            // These three fields are static, so building another factory replaces the services
            // used by every existing instance. Only _propFactory is kept per instance.
            _propertyFactory = propertyFactory;
            _scriptService = scriptService;
            _eventPublisher = eventPublisher;
            this._propFactory = propFactory;
        }

        /// <summary>
        /// Creates all data logging model instance
        /// </summary>
        /// <param name="id">Identity of the model</param>
        /// <param name="name">Name of the model</param>
        /// <returns>Model instance of all data logging</returns>
        public IAllDataLogging CreateAllDataLogging(int id, string name)
        {
            // Type is always the fixed string "AllDataLogging", whatever the name.
            var allDataLogging = new AllDataLogging(_propertyFactory.SharedAllDataLoggingDefaults(), _scriptService, _eventPublisher)
            {
                Id = id,
                Name = name,
                Type = @"AllDataLogging"
            };

            return allDataLogging;
        }

        /// <summary>
        /// Creates all data logging model instance
        /// </summary>
        /// <param name="data">Data dictionary of model</param>
        /// <param name="id">Identity of the logging group</param>
        /// <returns>Model instance of all data logging</returns>
        public IAllDataLogging CreateAllDataLoggingFromData(IDictionary<string, object> data, int id)
        {
            // Without the screen design property factory, no model is built at all, and
            // LoadAllDataLogging passes this null on to its caller.
            if (this._propFactory == null)
            {
                return null;
            }

            // When the data has no Name entry, the constant default name is used.
            var name = StringConstants.AllDataLogging;
            if (data.ContainsKey(@"Name"))
            {
                name = data[@"Name"].ToString();
            }

            var allDataLogging = this.CreateAllDataLogging(id: id, name: name);

            var properties = this._propFactory.GetPropertiesFromData(data);
            if (properties != null)
            {
                foreach (var property in properties)
                {
                    // Enum definitions are refreshed on each loaded property before it joins the
                    // model, and this is skipped when no logging property factory is set.
                    _propertyFactory?.ReloadEnums(property);
                    allDataLogging.Properties.Add(property);
                }
            }

            return allDataLogging;
        }

        /// <summary>
        /// Creates logging group model instance
        /// </summary>
        /// <param name="id">Identity of the logging group</param>
        /// <param name="name">Name of the logging group</param>
        /// <returns>Model instance of logging group</returns>
        public ILoggingGroup CreateLoggingGroup(int id, string name)
        {
            var propInstances = _propertyFactory.SharedLoggingGroupDefaults(name);

            var loggingGroup = new LoggingGroup(_scriptService, _eventPublisher)
            {
                Id = id
            };

            loggingGroup.SetDefaults(propInstances);
            loggingGroup.Name = name;

            return loggingGroup;
        }

        /// <summary>
        /// Creates the logging group instance from existing data
        /// </summary>
        /// <param name="data">Data from file</param>
        /// <param name="id">Logging group Id</param>
        /// <param name="isEmptyRowRequired">Indicates whether the empty row is required</param>
        /// <returns>Model instance of logging group</returns>
        public ILoggingGroup CreateLoggingGroupModelFromData(IDictionary<string, object> data, int id, bool isEmptyRowRequired = true)
        {
            // if the data contains name then create an instance or else its a blank instance
            if (!data.TryGetValue("Name", out string name))
            {
                // A missing name yields a group with an empty name rather than a failure.
                name = string.Empty;
            }

            var propInstances = _propertyFactory.SharedLoggingGroupDefaults(name);

            // This uses the constructor overload that also takes the screen design property
            // factory, unlike CreateLoggingGroup.
            var loggingGroup = new LoggingGroup(_propFactory, _scriptService, _eventPublisher);

            loggingGroup.SetDefaults(propInstances);
            loggingGroup.Id = id;

            foreach (var property in this._propFactory.GetPropertiesFromData(data))
            {
                // Struct properties are never added as new entries. Their sub-values are copied by
                // name into the matching structure created by the defaults. A sub-property with no
                // counterpart there is dropped, and so is the whole struct when the defaults lack
                // it, the stored value is null, or it is not a property collection.
                if (property.Type == @"Struct")
                {
                    if (loggingGroup.Properties[property.Name] is IPropertyCollectionCore parentStructure
                        && property.Value != null)
                    {
                        if (property.Value is IPropertyCollectionCore propertyCollection)
                        {
                            foreach (var prop in propertyCollection)
                            {
                                _propertyFactory.ReloadEnums(prop);
                                var subProp = parentStructure.GetProperty(prop.Name);
                                if (subProp != null)
                                {
                                    subProp.Value = prop.Value;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Non-struct properties are appended as loaded, after their enums are
                    // refreshed.
                    _propertyFactory.ReloadEnums(property);
                    loggingGroup.Properties.Add(property);
                }
            }

            loggingGroup.SetProperties(data);

            // Passing false keeps each stored record Id. LoggingGroupId is set from the group's
            // newly assigned Id, not from the value stored in the file.
            this.CreateLoggingRecordFromData(data, loggingGroup, false).ForEach(loggingRecord =>
            {
                // Do not add empty row if it is not required.
                if (!isEmptyRowRequired && string.IsNullOrEmpty(loggingRecord.VariableName))
                {
                    return;
                }

                // Parent is set before the record is added to the group's property objects (when
                // that list exists) and to its record list.
                loggingRecord.Parent = loggingGroup;
                loggingGroup.PropertyObjects?.Add(loggingRecord);
                loggingGroup.AddLoggingRecord(loggingRecord);
            });

            return loggingGroup;
        }

        /// <summary>
        /// Creates logging record model instance
        /// </summary>
        /// <param name="id">Logging Record Id</param>
        /// <param name="parentGroupId">Parent group Id</param>
        /// <returns>Logging record instance</returns>
        public ILoggingRecord CreateLoggingRecord(int id, int parentGroupId)
        {
            return new LoggingRecord(_propertyFactory.SharedLoggingRecordDefaults(), this, _scriptService, _eventPublisher)
            {
                LoggingGroupId = parentGroupId,
                Id = id
            };
        }

        /// <summary>
        /// Creates the logging record instance from existing data
        /// </summary>
        /// <param name="data">Data from file</param>
        /// <param name="loggingGroup">Instance of the logging group</param>
        /// <param name="isNewRecord">Indcates whether this record is new or being paste</param>
        /// <returns>Model instance of logging record</returns>
        public List<ILoggingRecord> CreateLoggingRecordFromData(IDictionary<string, object> data, ILoggingGroup loggingGroup, bool isNewRecord)
        {
            // The counter starts at 1 so the last record reports 100 percent. With 4 records, the
            // reports are 25, 50, 75 and 100.
            var counter = 1;
            var loggingRecords = new List<ILoggingRecord>();
            int recordId, parentGroupId;

            if (data.ContainsKey(@"Children") && data[@"Children"] != null)
            {
                if (data["Children"] is List<object> child)
                {
                    var totalLoggingRecordCount = child.Count;
                    // Every child must be a Dictionary<string, object>; the foreach cast throws
                    // InvalidCastException for any other element.
                    foreach (Dictionary<string, object> dict in child)
                    {
                        // Each child must have a LoggingGroupId entry. An unparsable value leaves
                        // 0, and it is only used when no group is passed.
                        int.TryParse(dict["LoggingGroupId"].ToString(), out parentGroupId);
                        if (isNewRecord)
                        {
                            // New or pasted records get -1 instead of their stored Id.
                            recordId = -1;
                        }
                        else
                        {
                            // When records are not new, each child must have an Id entry; an
                            // unparsable value yields 0.
                            int.TryParse(dict?["Id"].ToString(), out recordId);
                        }

                        var item = new LoggingRecord(_propertyFactory.SharedLoggingRecordDefaults(), this, _scriptService, _eventPublisher)
                        {
                            LoggingGroupId = loggingGroup != null ? loggingGroup.Id : parentGroupId,
                            Id = recordId
                        };

                        item.FromDictionary(dict, this._propFactory);
                        loggingRecords.Add(item);
                        // Progress is published once per record, during file loads as well as
                        // pastes.
                        var progressPercent = (counter / (double)totalLoggingRecordCount) * 100;
                        counter++;
                        // The cast truncates, so 1 of 3 records reports 33.
                        _eventPublisher.Publish(new CopyPasteProgressUpdated((int)progressPercent));
                    }
                }
            }

            return loggingRecords;
        }
    }
}
