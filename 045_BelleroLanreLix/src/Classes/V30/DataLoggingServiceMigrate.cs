/*
 * Rebuilds the data logging section of a service XML document as logging groups and logging
 * records in the domain layer's target data logging service. Migrate creates all groups first,
 * setting database, trigger and export settings on each one. While it does so, it adds each
 * group's MaxRecord to a running total, and that total then overwrites the project-wide MaxRecord.
 * Records are migrated only after that, because each record finds its group by name. A record
 * whose group is missing is logged as an error and skipped.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.LanreLix.Classes.V30.Model;
using Bellero.LanreLix.Classes.V30.TOA.Operations;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;
using System.Diagnostics;
using System.Linq;
using System.Xml.XPath;
using Helper = Bellero.LanreLix.Common.Helper;
using ILoggingGroup = Bellero.DomainLayer.Interface.Models.DataLogging.ILoggingGroup;
using IProperties = Bellero.SharedInterfaces.Interfaces.IPropertyCollectionCore;

namespace Bellero.LanreLix.Classes.V30
{
    /// <summary>
    /// Holds the services pulled from the locator and one running total that the group pass fills
    /// and Migrate later writes out.
    /// </summary>
    class DataLoggingServiceMigrate : IMigrateServiceDataLogging
    {
        private readonly IDataLoggingServiceReader _dataLoggingServiceReader;
        private readonly IDomainLayer _domainLayer;
        private readonly IMigrateServiceVariable _migrateServiceVariable;
        private readonly IServiceLocator _serviceLocator;
        /// <summary>
        /// Sum of every migrated group's MaxRecord, added to in MigrateLoggingGroups and written to
        /// AllDataLogging in Migrate.
        /// </summary>
        private int _totalMaxRecords = 0;

        public DataLoggingServiceMigrate(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            _domainLayer = domainLayer;
            _serviceLocator = serviceLocator;
            // The reader and the variable migrator are resolved once here, so the locator must
            // already have them registered when this object is built.
            _dataLoggingServiceReader = serviceLocator.Resolve<IDataLoggingServiceReader>();
            _migrateServiceVariable = serviceLocator.Resolve<IMigrateServiceVariable>();
        }

        public void Migrate()
        {
            Helper.ReportProgress(55, "Migrating Data Logging...");
            
            var loggingGroups = _dataLoggingServiceReader.ServiceXmlNavigator.Select("/SoImagine/Services/DataLogging/LoggingGroup");
            // With no groups the method stops before touching AllDataLogging, so neither MaxRecord
            // nor the records are migrated.
            if (loggingGroups.Count == 0) return;
            MigrateLoggingGroups(loggingGroups);
            // After the group pass, the summed total replaces the per-group maximum that
            // SetLoggingGroupDBProperties wrote. If two groups report 100 and 300, the property
            // briefly holds 300 and ends at 400.
            if (_domainLayer.ProjectService.TargetService.DataLoggingService.AllDataLogging == null)
                _domainLayer.ProjectService.TargetService.DataLoggingService.CreateAllDataLogging();
            
            ((IProperties)_domainLayer.ProjectService.TargetService.DataLoggingService.AllDataLogging.Properties)["MaxRecord"] = _totalMaxRecords; // write the MaxRecord back to the target service
            
            // Records are skipped entirely when the target service says it cannot create them,
            // even though the groups have already been migrated.
            if (!_domainLayer.ProjectService.TargetService.DataLoggingService.CanCreateLoggingRecord) return; // cannot create logging record, return
            
            var loggingRecords = _dataLoggingServiceReader.ServiceXmlNavigator.Select("/SoImagine/Services/DataLogging/LoggingRecord");
            if (loggingRecords.Count == 0) return; // no logging record exists, return
            MigrateLoggingRecords(loggingRecords);
        }

        private void CreateDataLoggingRecord(ILoggingGroup loggingGroupItem,
            XPathNavigator loggingRecordNavigator, string bindFieldName = "", bool isReferenceVariable = false)
        {
            // The new record is attached to its group twice: once as a logging record and once in
            // PropertyObjects.
            var targetLoggingRecord = _domainLayer.ProjectService.TargetService.DataLoggingService.CreateLoggingRecord(loggingGroupItem);
            loggingGroupItem.AddLoggingRecord(targetLoggingRecord);
            loggingGroupItem.PropertyObjects.Add(targetLoggingRecord);
            // An empty bindFieldName means the name is taken from the XML Name property; otherwise
            // the given field name is used.
            targetLoggingRecord.Name = bindFieldName == "" ? loggingRecordNavigator.GetStringValueFromProperty("Name") : bindFieldName;
            // LINQ First throws if the record has no VariableName property.
            targetLoggingRecord.Properties.First(x => x.Name == "VariableName").Value = 
                Utility.CreateVariableBinding(loggingRecordNavigator, Utility.CreatePropertyQuery("Variable"), bindFieldName, isReferenceVariable);
        }

        private void MigrateLoggingGroups(XPathNodeIterator loggingGroups)
        {
            // Incremented only for groups that have a DBConfig node, so the first such group gets
            // 0 and sets the project-wide WhenExceedLimit.
            var count = 0;
            foreach (XPathNavigator loggingGroupNavigator in loggingGroups)
            {
                var targetLoggingGroup = _domainLayer.ProjectService.TargetService.DataLoggingService.CreateLoggingGroup();
                targetLoggingGroup.Name = loggingGroupNavigator.GetStringValueFromProperty("Name");
                
                var loggingGroupDbNavigator = loggingGroupNavigator.SelectSingleNode("Property[@ID='LoggingGroupDB']/DBConfig");
                if (loggingGroupDbNavigator != null) SetLoggingGroupDBProperties(loggingGroupDbNavigator, targetLoggingGroup, count++);
                
                // This reads the group's MaxRecord with the braced property path, whether or not a
                // DBConfig node was found above.
                _totalMaxRecords += loggingGroupNavigator.GetIntValueFromProperty("{LoggingGroupDB}/DBConfig/{MaxRecord}"); // calculate the max record for all logging groups
                
                var triggerConfigNavigator = loggingGroupNavigator.SelectSingleNode("Property[@ID='Trigger']/Trigger");
                // With no Trigger node, a group whose Trigger property reads "Trigger" becomes a
                // script condition. Otherwise ConditionType keeps the value it was created with.
                if (triggerConfigNavigator != null)
                {
                    // Events other than Periodic and Scheduled leave ConditionType and the trigger
                    // settings unchanged.
                    switch (triggerConfigNavigator.GetStringValueFromProperty("Event"))
                    {
                        case "Periodic":
                            targetLoggingGroup.ConditionType = ConditionTypes.Periodic;
                            SetLoggingGroupPeriodicTriggerProperties(triggerConfigNavigator, targetLoggingGroup);
                            break;
                        case "Scheduled":
                            targetLoggingGroup.ConditionType = ConditionTypes.Script;
                            // Scheduled triggers are passed the whole group navigator, because the
                            // helper re-selects the trigger node and also needs the group's Name.
                            SetLoggingGroupScheduledTriggerProperties(loggingGroupNavigator, targetLoggingGroup);
                            break;
                    }
                }
                else if (loggingGroupNavigator.GetStringValueFromProperty("{Trigger}").Equals("Trigger")) // logging group is using custom trigger
                    targetLoggingGroup.ConditionType = ConditionTypes.Script;
                
                var exportConfigNavigator = loggingGroupNavigator.SelectSingleNode("Property[@ID='Export']/Export");
                // Groups without an Export node keep the export defaults they were created with.
                if (exportConfigNavigator != null)
                    SetLoggingGroupExportProperties(exportConfigNavigator, targetLoggingGroup);
            }
        }

        private void MigrateLoggingRecords(XPathNodeIterator loggingRecords)
        {
            foreach (XPathNavigator loggingRecordNavigator in loggingRecords)
            {
                var loggingGroupName = loggingRecordNavigator.GetStringValueFromProperty("LoggingGroup");
                
                var targetLoggingGroup = _domainLayer.ProjectService.TargetService.DataLoggingService.FindLoggingGroupByName(loggingGroupName);
                if (targetLoggingGroup == null)
                {
                    Helper.Log(EventLogEntryType.Error, "Logging group " + loggingGroupName + " not found.");
                    continue;
                }
                
                // The empty field name and false reference flag make the record take its name and
                // variable binding straight from its own XML.
                CreateDataLoggingRecord(targetLoggingGroup, loggingRecordNavigator, "", false);
            }
        }
        
        /// <summary>
        /// Copies one named XML property onto the group's property of the same name. It returns
        /// true when something was set. It returns false when either side lacks the property or
        /// when binding migration yields null. Plain values are stored as StringValue even though
        /// the name says int.
        /// </summary>
        private bool SetIntValueOrSetBinding(XPathNavigator recipeControlNavigator, string property, ILoggingGroup loggingGroupItem)
        {
            var propertyNavigator = recipeControlNavigator.SelectSingleNode($"Property[@ID='{property}']");
            if (propertyNavigator != null)
            {
                var rCprop = loggingGroupItem.Properties.FirstOrDefault(x => x.Name == property);
                if (rCprop != null)
                {
                    // A binding is detected by the literal text "<Binding>" inside the property's
                    // XML.
                    if (propertyNavigator.InnerXml.Contains("<Binding>"))
                    {
                        var bind = recipeControlNavigator.MigratePropertyBinding("{" + property + "}");
                        if (bind == null) return false;
                        rCprop.Value = bind;
                        // Synchronize is called only after the binding has been assigned to the
                        // property.
                        bind.Synchronize();
                        return true;
                    }
                    rCprop.Value = new StringValue(propertyNavigator.Value);
                    return true;
                }
            }
            return false;
        }

        private void SetLoggingGroupDBProperties(XPathNavigator loggingGroupNavigator, ILoggingGroup loggingGroupItem, int count)
        {
            loggingGroupItem.LogCount = loggingGroupNavigator.GetIntValueFromProperty("LogCount");
            var maxRecord = loggingGroupNavigator.GetIntValueFromProperty("MaxRecord");
            if (_domainLayer.ProjectService.TargetService.DataLoggingService.AllDataLogging == null)
                _domainLayer.ProjectService.TargetService.DataLoggingService.CreateAllDataLogging();
            // Keeps the largest MaxRecord seen so far. Migrate later replaces it with the sum
            // across groups.
            if (maxRecord > System.Convert.ToInt32(((IProperties)_domainLayer.ProjectService.TargetService.DataLoggingService.AllDataLogging.Properties)["MaxRecord"]))
            {
                ((IProperties)_domainLayer.ProjectService.TargetService.DataLoggingService.AllDataLogging.Properties)["MaxRecord"] = maxRecord; // write the MaxRecord back to the target service
            }
            // Only the first group with a DBConfig decides the shared WhenExceedLimit value; later
            // groups cannot change it.
            if (count == 0) // only set at the first time, as master - WhenExceedLimit
            {
                int whenExceedLimit = 0; // Discard Oldest Data
                var resetBehavior = loggingGroupNavigator.GetStringValueFromProperty("ResetBehavior");
                // Only the exact text StopLogging maps to 1. Any other value, including an empty
                // one, maps to 0.
                if (resetBehavior == "StopLogging")
                    whenExceedLimit = 1; // Stop Data Logging
                else
                    whenExceedLimit = 0;
                ((IProperties)_domainLayer.ProjectService.TargetService.DataLoggingService.AllDataLogging.Properties)["WhenExceedLimit"] = whenExceedLimit;
            }
        }

        private void SetLoggingGroupExportProperties(XPathNavigator exportConfigNavigator, ILoggingGroup loggingGroupItem)
        {
            // The export flag is set from Enable before the file and folder names, which may each
            // be a literal or a binding. The boolean results of those two calls are not checked.
            loggingGroupItem.ExportData = exportConfigNavigator.GetBooleanValueFromProperty("Enable");
            SetIntValueOrSetBinding(exportConfigNavigator, "FileName", loggingGroupItem);
            SetIntValueOrSetBinding(exportConfigNavigator, "FolderName", loggingGroupItem);
            var location = exportConfigNavigator.GetStringValueFromProperty("Location");
            // A location other than USBStorage or SDCard leaves ExportData;WriteDataTo at its
            // current value.
            switch (location)
            {
                case "USBStorage":
                    ((IProperties)loggingGroupItem.Properties)["ExportData;WriteDataTo"] = (int)Bellero.DomainLayer.Interface.WriteDataTo.USBStorage;
                    break;
                case "SDCard":
                    ((IProperties)loggingGroupItem.Properties)["ExportData;WriteDataTo"] = (int)Bellero.DomainLayer.Interface.WriteDataTo.SDCard;
                    break;
            }
        }

        private void SetLoggingGroupPeriodicTriggerProperties(XPathNavigator triggerConfigNavigator, ILoggingGroup loggingGroupItem)
        {
            // Returns without changing anything when the event is Scheduled.
            if (triggerConfigNavigator.GetStringValueFromProperty("Event") == "Scheduled") return;
            var period = triggerConfigNavigator.GetIntValueFromProperty("Period");
            // Unit text maps to an index: secs 0, mins 1, hours 2, 100ms 3, and any unknown text
            // falls back to 0. For example, Period 5 with Unit mins gives Units 1 and Frequency 5.
            var selectedUnitIndex = 0; // secs
            switch (triggerConfigNavigator.GetStringValueFromProperty("Unit"))
            {
                case "100ms":
                    selectedUnitIndex = 3;
                    break;
                case "secs":
                    selectedUnitIndex = 0;
                    break;
                case "mins":
                    selectedUnitIndex = 1;
                    break;
                case "hours":
                    selectedUnitIndex = 2;
                    break;
            }
            ((IProperties)loggingGroupItem.Properties)["Units"] = selectedUnitIndex;
            loggingGroupItem.Frequency = period;
        }

        private void SetLoggingGroupScheduledTriggerProperties(XPathNavigator loggingGroupNavigator, ILoggingGroup loggingGroupItem)
        {
            // The trigger node is re-selected here through the braced Trigger path relative to the
            // group node.
            var triggerConfigNavigator = loggingGroupNavigator.SelectNode("{Trigger}/Trigger");
            TokenNode actionContainer;
            // The trigger and its record action are always placed on the global scripts (element 0),
            // not on a screen tied to the group.
            var currentScreen = (IScreenModel)Utility.DomainLayer.ProjectService.TargetService.ScreenService.GetElement(0, ScreenDesignItemType.GlobalScripts);
            // The migrated trigger is added to the global scripts screen. The returned node's
            // first child is the trigger token that gets positioned below.
            var triggerActionTokenNodeTemp = _serviceLocator.Resolve<IMigrateTriggerActions>().MigrateTriggerAndAddToScreen(triggerConfigNavigator, currentScreen, out actionContainer); // trigger
            // A null result, or a first child that is not a TokenNode, skips both the positioning
            // and the record logging action.
            if (triggerActionTokenNodeTemp?.Children[0] is TokenNode triggerActionTokenNode)
            {
                // Fixed coordinates place the trigger token on the global scripts canvas.
                triggerActionTokenNode.Token.Top = 40;
                triggerActionTokenNode.Token.Left = 80;
                // The RecordLogging token refers to the group by its Name, so the name set on the
                // group must match it.
                var recordLoggingTokenNode = DataLoggingOperation.GetRecordLoggingTokenNode(
                    new TokenCreateInformation {CurrentScreen = currentScreen, ExternalAccessor = _domainLayer.ProjectService.TargetService},
                    "RecordLogging", loggingGroupNavigator.GetStringValueFromProperty("Name")); // record logging
                if (recordLoggingTokenNode != null)
                {
                    // The record action is added to the returned container node, not to the
                    // trigger token that was just positioned.
                    triggerActionTokenNodeTemp.AddChild(recordLoggingTokenNode);
                }
            }
        }
    }
}
