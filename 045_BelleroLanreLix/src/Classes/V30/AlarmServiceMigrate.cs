/*
 * Copies alarm settings from the older project's service XML into the new domain-layer alarm
 * service, using the navigator supplied by the alarm service reader. Migrate is the only entry
 * point. It first creates alarm groups and then alarms from the AlarmGroup and AlarmRecord nodes;
 * alarms find their group by name, so the groups must exist first. Next it copies the AlarmDB and
 * OperationLog settings through the Model.Mapping tables built in the constructor, where
 * GeneratePropertyData turns each XML value or binding into a domain value. Last it sets the data
 * location, encryption, system error group and the target-level destination folder.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.Alarm;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using LanreLix;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.XPath;

using IVariable = Bellero.DomainLayer.Interface.Models.Variable.IVariable;

namespace Bellero.LanreLix.Classes.V30
{
    /// <summary>
    /// Holds two mapping tables for the rest of its life and resolves its helper services once,
    /// when it is constructed.
    /// </summary>
    internal class AlarmServiceMigrate : IMigrateServiceAlarm
    {
        /// <summary>
        /// Gives ServiceXmlNavigator, from which every method queries absolute paths, and also the
        /// system error group flag.
        /// </summary>
        private readonly IAlarmServiceReader _alarmServiceReader;
        /// <summary>
        /// Receives all migrated objects and values, through ProjectService.TargetService.
        /// </summary>
        private readonly IDomainLayer _domainLayer;
        /// <summary>
        /// Is given the name-to-parent map of the migrated alarm groups once all groups exist.
        /// </summary>
        private readonly IPropertyMapperService _propertyMapperService;
        /// <summary>
        /// Looks up migrated variables by name so alarms can be tied to them; it returns null when
        /// no variable matches.
        /// </summary>
        private readonly IMigrateServiceVariable _variableServiceMigrate;

        /// <summary>
        /// Mappings for the AlarmDB section. Every key has an empty child list, so each key is a
        /// leaf that is read from its own XPath and written under its own PropertyPath in
        /// AllAlarmConfig.
        /// </summary>
        private readonly Dictionary<Model.Mapping, List<Model.Mapping>> alarmProperties;
        /// <summary>
        /// Mappings for the OperationLog section. A key with children is a Struct that is never
        /// read itself; each child is written under "Parent;Child", e.g. "ExportData;FolderName".
        /// </summary>
        private readonly Dictionary<Model.Mapping, List<Model.Mapping>> operationProperties;

        public AlarmServiceMigrate(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            this.alarmProperties = new Dictionary<Model.Mapping, List<Model.Mapping>>
            {
                [new Model.Mapping()
                {
                    // Read as a nullable int under the AlarmDB node. A missing value gives null,
                    // and nothing is written.
                    PropertyPath = "MaxRecord",
                    ToType = "Int",
                    XPath = "{MaxRecord}"
                }] = new List<Model.Mapping>(),
                [new Model.Mapping()
                {
                    // The source string is turned into an enum value: "OverwriteOldest" gives 0
                    // and "StopLogging" gives 1. GeneratePropertyData passes any other string
                    // through unchanged.
                    PropertyPath = "WhenExceedLimit",
                    ToType = "Enum",
                    XPath = "{ResetBehavior}",
                    FromType = "String",
                    ValueMapper = new Dictionary<object, object>
                    {
                        ["OverwriteOldest"] = 0,
                        ["StopLogging"] = 1
                    }
                }] = new List<Model.Mapping>()
            };

            // Used only when MigrateProperties is called with "OperationLog".
            this.operationProperties = new Dictionary<Model.Mapping, List<Model.Mapping>>
            {
                [new Model.Mapping()
                {
                    // The PropertyPath, space included, becomes the first part of each child path,
                    // e.g. "Operation Log;SRAMRecords".
                    PropertyPath = "Operation Log",
                    ToType = "Struct"
                }] = new List<Model.Mapping>
                {
                    new Model.Mapping()
                    {
                        // Each child XPath is read relative to the
                        // /SoImagine/Services/Alarms/OperationLog node.
                        PropertyPath = "Enabled",
                        ToType = "Bool",
                        XPath = "{Enable}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "SRAMRecords",
                        ToType = "Int",
                        XPath = "{LogDB}/DBConfig/{MaxRecord}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "GraphicalObjectsWithTouchFunction",
                        ToType = "Bool",
                        XPath = "{TouchFunction}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "ScreenChange",
                        ToType = "Bool",
                        XPath = "{NavigationGesture}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "UserLoginStatus",
                        ToType = "Bool",
                        XPath = "{ChangeSecurityStatus}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "TargetDateTimeChange",
                        ToType = "Bool",
                        XPath = "{ChangeTargetDateTime}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "RuntimeLanguageChange",
                        ToType = "Bool",
                        XPath = "{ChangeLanguage}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "HMIBootShutdownReboot",
                        ToType = "Bool",
                        XPath = "{BootShutdownReboot}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "HardwareConfigurationChange",
                        ToType = "Bool",
                        XPath = "{ConfigrationScreen}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "TransferProject",
                        ToType = "Bool",
                        XPath = "{TransferProject}"
                    }
                },
                [new Model.Mapping()
                {
                    // The children read nested LogExport paths. WirteDataTo maps USBStorage to 1
                    // and SDCard to 0, which is not the numbering DataLocation uses in
                    // MigrateSaveInProperty (SDCard 1, USBStorage 2).
                    PropertyPath = "ExportData",
                    ToType = "Struct"
                }] = new List<Model.Mapping>
                {
                    new Model.Mapping()
                    {
                        PropertyPath = "Enabled",
                        ToType = "Bool",
                        XPath = "{LogExport}/LogExport/{Enable}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "WirteDataTo",
                        ToType = "Enum",
                        XPath = "{LogExport}/LogExport/{Location}",
                        FromType="String",
                        ValueMapper = new Dictionary<object, object>
                        {
                            ["USBStorage"] = 1,
                            ["SDCard"] = 0
                        }
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "AppendDateTime",
                        ToType = "Bool",
                        XPath = "{LogExport}/LogExport/{AddDateTime}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "DetectModification",
                        ToType = "Bool",
                        XPath = "{LogExport}/LogExport/{AddCheckCode}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "FolderName",
                        ToType = "String",
                        XPath = "{LogExport}/LogExport/{FolderName}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "OutputFileName",
                        ToType = "String",
                        XPath = "{LogExport}/LogExport/{FileName}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "InternalMemoryFull",
                        ToType = "Enum",
                        XPath = "{LogExport}/LogExport/{WhenMemoryFull}",
                        FromType="String",
                        ValueMapper = new Dictionary<object, object>
                        {
                            ["New"] = 0,
                            ["Append"] = 1
                        }
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "ExternalStorageFull",
                        ToType = "Enum",
                        XPath = "{LogExport}/LogExport/{WhenNotEnoughSpace}",
                        FromType="String",
                        ValueMapper = new Dictionary<object, object>
                        {
                            ["Delete"] = 0,
                            ["Stop"] = 1
                        }
                    }
                },
                [new Model.Mapping()
                {
                    // SaveStatus and ErrorStatus are read as ints. If their nodes hold a binding,
                    // GeneratePropertyData assigns the binding straight to the child property.
                    PropertyPath = "ExportStatus",
                    ToType = "Struct"
                }] = new List<Model.Mapping>
                {
                    new Model.Mapping()
                    {
                        PropertyPath = "Enabled",
                        ToType = "Bool",
                        XPath = "{LogExport}/LogExport/{CheckStatus}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "SaveStatus",
                        ToType = "Int",
                        XPath = "{LogExport}/LogExport/{SaveStatusVariable}"
                    },
                    new Model.Mapping()
                    {
                        PropertyPath = "ErrorStatus",
                        ToType = "Int",
                        XPath = "{LogExport}/LogExport/{ErrorStatusVariable}"
                    }
                },
                [new Model.Mapping()
                {
                    // This leaf comes from the nested LogDB/DBConfig node, not straight from
                    // OperationLog, and uses the same two-value mapping as the AlarmDB entry.
                    PropertyPath = "WhenExceedLimit",
                    ToType = "Enum",
                    XPath = "{LogDB}/DBConfig/{ResetBehavior}",
                    FromType = "String",
                    ValueMapper = new Dictionary<object, object>
                    {
                        ["OverwriteOldest"] = 0,
                        ["StopLogging"] = 1
                    }
                }] = new List<Model.Mapping>(),
                [new Model.Mapping()
                {
                    // A string leaf, written to OperationLogGroup["DestinationFolder"] when the
                    // node is present.
                    PropertyPath = "DestinationFolder",
                    ToType = "String",
                    XPath = "{LogDB}/DBConfig/{Destination}"
                }] = new List<Model.Mapping>()
            };

            // Kept for the domain writes. The services below are resolved now, so they must
            // already be registered in the locator when this object is built.
            this._domainLayer = domainLayer;
            this._alarmServiceReader = serviceLocator.Resolve<IAlarmServiceReader>();
            this._variableServiceMigrate = serviceLocator.Resolve<IMigrateServiceVariable>();
            this._propertyMapperService = serviceLocator.Resolve<IPropertyMapperService>();
        }

        /// <summary>
        /// Runs the steps in a fixed order. AlarmDB settings come before OperationLog settings, and
        /// MigrateSaveInProperty and SetEncryption then write to the same OperationLogGroup and
        /// AllAlarmConfig objects.
        /// </summary>
        public void Migrate()
        {
            Helper.ReportProgress(43, "Migrating Alarms...");

            // If the Alarms node is missing, nothing is migrated. That includes encryption, the
            // system error group and the destination folder.
            var alarmServiceNavigator = this._alarmServiceReader.ServiceXmlNavigator.SelectSingleNode("/SoImagine/Services/Alarms");
            if (alarmServiceNavigator == null)
            {
                return;
            }

            // Groups are made first because AddBoolAlarm and AddLevelAlarm skip any record whose
            // group name matches no group already created.
            this.MigrateAlarmGroups(alarmServiceNavigator.Select("AlarmGroup"));
            this.MigrateAlarmRecords(alarmServiceNavigator.Select("AlarmRecord"));
           
            this.MigrateProperties("AlarmDB");
            this.MigrateProperties("OperationLog");
            this.MigrateSaveInProperty();
            this.SetEncryption();
            this.MigrateSystemErrorGroup();
            this.SetTargetDestinationFolder();
        }

        /// <summary>
        /// Builds a one-way variable binding as nested dictionaries and lets BindingService.Create
        /// build it. It is static, so it uses Utility.ServiceLocator and Utility.DomainLayer rather
        /// than the instance fields. There are three cases: a name with the "[Undefined]" prefix,
        /// an array-indirect expression, and a plain variable name.
        /// </summary>
        private static IBinding CreateVariableBinding(string variableName)
        {
            var variableSource = new Dictionary<string, object>();

            // Worked out from the raw name before the prefix check. An "[Undefined]" name that is
            // also array-indirect still skips the Type, ObjectType and Property keys below.
            bool isArrayIndirect = Utility.IsArrayIndirect(variableName);

            if (!variableName.StartsWith("[Undefined]"))
            {
                if (isArrayIndirect)
                {
                    variableName = Utility.Convertv24ExpressionTov30(variableName);
                    variableSource["IsArrayIndirect"] = true;
                    // The converted expression gets ".Value" added unless it already ends with it,
                    // in any letter case. For example, an expression X becomes X.Value, and
                    // X.value stays as it is.
                    variableSource["Expression"] = variableName.EndsWith(".Value", StringComparison.InvariantCultureIgnoreCase) ? variableName : variableName + ".Value";
                }
                else
                {
                    variableSource.Add("VariableName", variableName);
                    // Expression holds the migrated variable's Id, or -1 when no variable has that
                    // name.
                    int varId = Utility.ServiceLocator.Resolve<IMigrateServiceVariable>().GetVariableByName(variableName)?.Id ?? -1;
                    variableSource.Add("Expression", varId);
                }
            }
            else
            {
                // Removes exactly the 11 characters of "[Undefined]". For example,
                // "[Undefined]Tank1" keeps VariableName "Tank1" with Expression -1.
                variableSource.Add("VariableName", variableName.Remove(0, 11));
                variableSource.Add("Expression", -1);
            }

            // Plain and undefined names get identifier metadata. Array-indirect sources carry only
            // IsArrayIndirect and Expression.
            if (!isArrayIndirect)
            {
                variableSource.Add("Type", "IdentifierName");
                variableSource.Add("ObjectType", "Variable");
                variableSource.Add("Property", "Value");
            }

            var bindingSource = new Dictionary<string, object>
            {
                ["Type"] = "Binding",
                ["BindingType"] = "Variable",
                ["Source"] = variableSource,
                ["Mode"] = BindingMode.OneWay
            };

            var property = new Dictionary<string, object>
            {
                {"Source", bindingSource}
            };

            // The finished shape is {Source: {Type, BindingType, Source, Mode}}, passed with the
            // "Variable" kind.
            return Utility.DomainLayer.ProjectService.TargetService.BindingService.Create("Variable", property);
        }

        /// <summary>
        /// Makes at most one bool alarm per record. It needs ThresholdState to be exactly "Enabled"
        /// and ThresholdAlarmGroup to name a group that already exists; otherwise the record is
        /// skipped without a message.
        /// </summary>
        private void AddBoolAlarm(XPathNavigator record)
        {
            if (!"Enabled".Equals(record.GetStringValueFromProperty("ThresholdState")))
            {
                return;
            }

            string alarmGroupName = record.GetStringValueFromProperty("ThresholdAlarmGroup");
            var alarmGroup = this._domainLayer.ProjectService.TargetService.AlarmService.AlarmGroups.FirstOrDefault(x => x.Name == alarmGroupName);
            if (alarmGroup == null)
            {
                return;
            }

            var boolAlarm = this._domainLayer.ProjectService.TargetService.AlarmService.CreateBoolAlarm(alarmGroup, AddedAlarmType.NewAlarms);

            // ThresholdType gets "Threshold" appended, so "Hi" becomes "HiThreshold" and then
            // AlarmType.Hi. Any value other than HiHi, Hi, Lo or LoLo makes GetAlarmTypeEnum
            // throw, which stops the whole Migrate call.
            boolAlarm.AlarmType = this.GetAlarmTypeEnum(record.GetStringValueFromProperty("ThresholdType") + "Threshold");
            // Only the exact string "WhenHigh" sets the trigger. A missing value or any other
            // value leaves it false.
            boolAlarm.IsOnTrigger = "WhenHigh".Equals(record.GetStringValueFromProperty("TriggerCondition"));

            var boolAlarmMsgItem = boolAlarm.Properties.FirstOrDefault(x => x.Name == "Message");
            if (boolAlarmMsgItem != null)
            {
                this.SetAlarmMessageValue(record, "ThresholdMessage", boolAlarmMsgItem);
            }

            boolAlarm.Severity = record.GetIntValueFromProperty("ThresholdSeverity");
            boolAlarm.Parameter = record.GetIntValueFromProperty("ThresholdParameter");

            // If the refined name matches no migrated variable, the alarm is left without a
            // variable or a binding.
            IVariable var = this._variableServiceMigrate.GetVariableByName(Utility.GetRefinedVariableName(record.GetStringValueFromProperty("Variable")));
            if (var != null)
            {
                boolAlarm.VariableName = var.FullName;
                // The binding is attached only when the VariableName property reads back the full
                // name just assigned. The same property item is then found by name and bound.
                var boolAlarmVarItem = ((IPropertyCollectionCore)boolAlarm.Properties)["VariableName"].ToString() == var.FullName ? boolAlarm.Properties.FirstOrDefault(x => x.Name == "VariableName") : null;
                if (boolAlarmVarItem != null)
                {
                    this.SetVariabelBindValue(record, var.FullName, boolAlarmVarItem);
                }
            }
        }

        /// <summary>
        /// One record can produce up to four level alarms, one for each enabled threshold. Each
        /// threshold names its own group, so one record's alarms can end up in different groups.
        /// </summary>
        private void AddLevelAlarm(XPathNavigator record)
        {
            string[] needToUpdateAlarms = new string[] { "HiHiThreshold", "HiThreshold", "LoThreshold", "LoLoThreshold" };
            foreach (string alarmType in needToUpdateAlarms)
            {
                // Property names are built from the threshold name, e.g. "LoLoThreshold" + "State"
                // gives "LoLoThresholdState".
                if ("Enabled".Equals(record.GetStringValueFromProperty(alarmType + "State")))
                {
                    string alarmGroupName = record.GetStringValueFromProperty(alarmType + "AlarmGroup");
                    var alarmGroup = this._domainLayer.ProjectService.TargetService.AlarmService.AlarmGroups.FirstOrDefault(x => x.Name == alarmGroupName);
                    if (alarmGroup != null)
                    {
                        var levelAlarm = this._domainLayer.ProjectService.TargetService.AlarmService.CreateLevelAlarm(alarmGroup, AddedAlarmType.NewAlarms);
                        levelAlarm.AlarmType = this.GetAlarmTypeEnum(alarmType);

                        var levelAlarmMsgItem = levelAlarm.Properties.FirstOrDefault(x => x.Name == "Message");
                        if (levelAlarmMsgItem != null)
                        {
                            this.SetAlarmMessageValue(record, alarmType + "Message", levelAlarmMsgItem);
                        }

                        // Level is copied as the raw string, while Deadband, Severity and
                        // Parameter are read as ints.
                        levelAlarm.Level = record.GetStringValueFromProperty(alarmType + "Value");

                        levelAlarm.Deadband = record.GetIntValueFromProperty(alarmType + "Deadband");
                        levelAlarm.Severity = record.GetIntValueFromProperty(alarmType + "Severity");
                        levelAlarm.Parameter = record.GetIntValueFromProperty(alarmType + "Parameter");
                        levelAlarm.Message = new AlarmMessage("Alarm1_HiHi", null, Bindable.ReadWrite);  //System not support, just set default value.

                        IVariable var = this._variableServiceMigrate.GetVariableByName(Utility.GetRefinedVariableName(record.GetStringValueFromProperty("Variable")));
                        if (var != null)
                        {
                            // Level alarms are tied by the short Name, while bool alarms use
                            // FullName.
                            levelAlarm.VariableName = var.Name;
                            var levelAlarmVarItem = ((IPropertyCollectionCore)levelAlarm.Properties)["VariableName"].ToString() == var.Name ? levelAlarm.Properties.FirstOrDefault(x => x.Name == "VariableName") : null;
                            if (levelAlarmVarItem != null)
                            {
                                this.SetVariabelBindValue(record, var.Name, levelAlarmVarItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the four exact threshold names are mapped. Any other string throws a plain
        /// Exception, and none of the callers catch it.
        /// </summary>
        private AlarmType GetAlarmTypeEnum(string alarmType)
        {
            switch (alarmType)
            {
                case "HiHiThreshold":
                    return AlarmType.HiHi;
                case "HiThreshold":
                    return AlarmType.Hi;
                case "LoThreshold":
                    return AlarmType.Lo;
                case "LoLoThreshold":
                    return AlarmType.LoLo;
                default:
                    throw new Exception("Invalid alarm type");
            }
        }

        /// <summary>
        /// Each tuple holds the target property name on the new group, the source property ID in
        /// the XML, and the text to use when the source is empty. For example, an empty
        /// ACKStateMessage gives "Ack".
        /// </summary>
        private void MigrateAlarmGroups(XPathNodeIterator nodes)
        {
            List<Tuple<string, string, string>> msgMapper = new List<Tuple<string, string, string>>();
            msgMapper.Add(new Tuple<string, string, string>("ActiveLabel", "ActiveStateMessage", "Active"));
            msgMapper.Add(new Tuple<string, string, string>("ACKLabel", "ACKStateMessage", "Ack"));
            msgMapper.Add(new Tuple<string, string, string>("RTNLabel", "RTNStateMessage", "Return"));
            msgMapper.Add(new Tuple<string, string, string>("HiHiLabel", "HiHiMessage", "HiHi"));
            msgMapper.Add(new Tuple<string, string, string>("HiLabel", "HiMessage", "Hi"));
            msgMapper.Add(new Tuple<string, string, string>("LoLabel", "LoMessage", "Lo"));
            msgMapper.Add(new Tuple<string, string, string>("LoLoLabel", "LoLoMessage", "LoLo"));

            if (nodes == null || nodes.Count == 0)
            {
                return;
            }

            // Every migrated group name is mapped to "AlarmGroup". Two source groups with the same
            // Name make Dictionary.Add throw an ArgumentException.
            var alarmGroupPropertyPathMapper = new Dictionary<string, string>();
            int processedAlarmGroupCount = 0;
            foreach (object item in nodes)
            {
                // The counter goes up only for items that are XPathNavigators, so at most 32
                // groups are created.
                if (processedAlarmGroupCount == 32)
                {
                    // V3.0 supports maximum 32 Alarm Groups but V2.4.1 supports maximum 256 Alarm Groups.
                    // So, first 32 Alarm Groups will be migrated.
                    break;
                }

                if (item is XPathNavigator node)
                {
                    var alarmGroup = this._domainLayer.ProjectService.TargetService.AlarmService.CreateAlarmGroup();
                    alarmGroup.Name = node.GetStringValueFromProperty("Name");
                    // A missing or empty Parameter becomes 0.
                    alarmGroup.Parameter = node.GetNullableIntValueFromProperty("Parameter") ?? 0;

                    alarmGroupPropertyPathMapper.Add(alarmGroup.Name, "AlarmGroup");

                    foreach (var msgItem in msgMapper)
                    {
                        var agMsgItem = alarmGroup.Properties.FirstOrDefault(x => x.Name == msgItem.Item1);
                        if (agMsgItem != null)
                        {
                            this.SetAlarmMessageValue(node, msgItem.Item2, agMsgItem, msgItem.Item3);
                        }
                    }

                    processedAlarmGroupCount++;
                }
            }

            // Counts all the source groups. With 40 groups, 32 are migrated and the notice goes to
            // both the helper log and the file log.
            if (nodes.Count > 32)
            {
                var message = string.Format("3.0 supports maximum {0} Alarm Groups. Only first {1} Alarm Groups are migrated!", 32, 32);
                Helper.Log(EventLogEntryType.Information, message);
                FileLogger.Log(EventLogEntryType.Information, message);
            }

            // Called once, after the loop, with every created group name.
            this._propertyMapperService.AddPropertyParents(alarmGroupPropertyPathMapper);
        }

        /// <summary>
        /// A record whose AlarmType is exactly "Limit" becomes level alarms. Any other value,
        /// including a missing one, goes down the bool alarm path.
        /// </summary>
        private void MigrateAlarmRecords(XPathNodeIterator nodes)
        {
            if (nodes == null || nodes.Count == 0)
            {
                return;
            }

            foreach (object item in nodes)
            {
                if (item is XPathNavigator node)
                {
                    if ("Limit".Equals(node.GetStringValueFromProperty("AlarmType")))
                    {
                        this.AddLevelAlarm(node);
                    }
                    else
                    {
                        this.AddBoolAlarm(node);
                    }
                }
            }
        }

        private void SetAlarmMessageValue(XPathNavigator alarmGroupNavigator, string propertyName, IProperty bindTarget, string defaultMessage = null)
        {
            //Check whether Alarm is binding.
            var multiLanguageNode = alarmGroupNavigator.SelectSingleNode(Utility.CreatePropertyQuery(propertyName));
            if (multiLanguageNode == null || multiLanguageNode.InnerXml.Contains("Binding"))
            {
                IBinding binding = alarmGroupNavigator.MigratePropertyBinding($"Property[@ID='{propertyName}']");
                if (binding == null)
                {
                    return;
                }

                //Alarm Group is variable that migrated from PC910 to Machine Edition v3.0
                bindTarget.Value = binding;
                // Synchronize runs only after the binding is assigned to the target.
                binding.Synchronize();
            }
            else
            {
                // Reached only when the node exists and its InnerXml has no "Binding", so
                // multiLanguageNode is not null here.
                bindTarget.Value = new StringValue(string.IsNullOrEmpty(multiLanguageNode.Value) ? defaultMessage : multiLanguageNode.Value);
            }
        }

        private void SetEncryption()
        {
            //soImagine2.4.1
            /// <Alarms>
            ///     <AlarmDB>
            ///         <Encryption>Unchecked</Encryption>
            ///     </AlarmDB>
            /// </Alarms>

            //soImagineV3.0
            /// < DataLogging >
            ///     < AllDataLogging >
            ///         < Properties >
            ///             < Property ID = "EncryptDatabase" Type = "Bool" Mode = "OneWay" >
            
            bool? encrytion = this._alarmServiceReader.ServiceXmlNavigator.GetNullableBooleanValueFromProperty("/SoImagine/Services/Alarms/AlarmDB/{Encryption}");
            // The nullable value, null when Encryption is absent, is written as it is to all three
            // configurations. Unlike UpdatePropertyValue, there is no null check.
            this._domainLayer.ProjectService.TargetService.AlarmService.OperationLogGroup["EncryptDatabase"] = encrytion;
            this._domainLayer.ProjectService.TargetService.AlarmService.AllAlarmConfig["EncryptDatabase"] = encrytion;

            if (this._domainLayer.ProjectService.TargetService.DataLoggingService.AllDataLogging == null)
            {
                // The data logging configuration is created on demand so that the indexer below
                // has an object to write to.
                this._domainLayer.ProjectService.TargetService.DataLoggingService.CreateAllDataLogging();
            }

            this._domainLayer.ProjectService.TargetService.DataLoggingService.AllDataLogging["EncryptDatabase"] = encrytion;
        }

        /// <summary>
        /// Copies the AlarmDB destination into the target-level preference that matches its
        /// Location. A Location of "Internal", or any value other than USBStorage or SDCard, writes
        /// nothing.
        /// </summary>
        private void SetTargetDestinationFolder()
        {
            string saveInType = this._alarmServiceReader.ServiceXmlNavigator.GetStringValueFromProperty("/SoImagine/Services/Alarms/AlarmDB/{Location}");
            string targetFolder = this._alarmServiceReader.ServiceXmlNavigator.GetStringValueFromProperty("/SoImagine/Services/Alarms/AlarmDB/{Destination}");

            // Setting "Target Destination Folder" with the usb or sd card settings from the alarm 2.4.1 database's destination
            // it must be set at target level to avoid migrating same files at different movement
            if (saveInType.Equals("USBStorage"))
            {
                ((IPropertyCollectionCore)this._domainLayer.ProjectService.TargetService.Target.Properties)["Preferences;DestinationFolderUSBStorage"] = targetFolder;
            }
            else if (saveInType.Equals("SDCard"))
            {
                ((IPropertyCollectionCore)this._domainLayer.ProjectService.TargetService.Target.Properties)["Preferences;DestinationFolderSDCard"] = targetFolder;
            }
        }

        /// <summary>
        /// Builds the binding from the variable name alone, assigns it, and then synchronizes it.
        /// If no binding is built, the target is left unchanged.
        /// </summary>
        private void SetVariabelBindValue(XPathNavigator alarmGroupNavigator, string variableName, IProperty bindTarget)
        {
            IBinding binding = CreateVariableBinding(variableName);
            if (binding == null)
            {
                return;
            }

            bindTarget.Value = binding;
            binding.Synchronize();
        }

        private void MigrateSaveInProperty()
        {
            // Location strings map to Internal 0, SDCard 1 and USBStorage 2. An unmapped string is
            // stored unchanged.
            var saveInMapper = new Model.Mapping()
            {
                PropertyPath = "DataLocation",
                ToType = "Enum",
                XPath = "{Location}",
                FromType = "String",
                ValueMapper = new Dictionary<object, object>
                {
                    ["Internal"] = 0,
                    ["SDCard"] = 1,
                    ["USBStorage"] = 2
                }
            };

            // Returns early, with nothing written, if there is no AlarmDB node.
            var dataLogConfigurationNode = this._alarmServiceReader.ServiceXmlNavigator.SelectNode("/SoImagine/Services/Alarms/AlarmDB");

            if (dataLogConfigurationNode == null)
            {
                return;
            }

            // The XPath "{Location}" is passed as the property path, so it has no ';'. If Location
            // holds a binding, null comes back and nothing below runs.
            var value = this.GeneratePropertyData(saveInMapper.XPath, saveInMapper, dataLogConfigurationNode);
            if (value != null)
            {
                // The same value is mirrored into OperationLogGroup, AllAlarmConfig and
                // AllDataLogging.
                this._domainLayer.ProjectService.TargetService.AlarmService.OperationLogGroup[saveInMapper.PropertyPath] = value;
                this._domainLayer.ProjectService.TargetService.AlarmService.AllAlarmConfig[saveInMapper.PropertyPath] = value;
                if (this._domainLayer.ProjectService.TargetService.DataLoggingService.AllDataLogging == null)
                {
                    this._domainLayer.ProjectService.TargetService.DataLoggingService.CreateAllDataLogging();
                }
                this._domainLayer.ProjectService.TargetService.DataLoggingService.AllDataLogging[saveInMapper.PropertyPath] = value;
            }
        }

        private void MigrateSystemErrorGroup()
        {
            // The flag is set first, and UpdateSystemErrorGroup then applies it.
            this._domainLayer.ProjectService.TargetService.AlarmService.SystemErrorGroup.Enable = this._alarmServiceReader.IsSystemErrorGroupEnabled;
            this._domainLayer.ProjectService.TargetService.AlarmService.UpdateSystemErrorGroup();
        }

        /// <summary>
        /// Turns one mapping into a value for the caller to store, or into null. It returns null
        /// for a missing node, for a Struct or unknown ToType, and for any binding. A bound
        /// "Parent;Child" path is stored here and never by the caller. Enum mappings from strings
        /// are translated through ValueMapper, e.g. "StopLogging" gives 1 and "Foo" stays "Foo".
        /// </summary>
        private object GeneratePropertyData(string propertyPath, Model.Mapping propertyMapper, XPathNavigator propertyNavigator)
        {
            object value = null;

            // Check whether value is in Binding
            var bindingNode = propertyNavigator.SelectNode(propertyMapper.XPath);
            if (bindingNode?.InnerXml.Contains("Binding") ?? false)
            {
                IBinding binding = propertyNavigator.MigratePropertyBinding(propertyMapper.XPath);

                var parentAndChild = propertyPath.Split(';');
                if (parentAndChild.Length > 1)
                {
                    // The parent is always looked up in OperationLogGroup. Only the OperationLog
                    // table has children, so only its paths contain ';'.
                    var parentDataLocation = this._domainLayer.ProjectService.TargetService.AlarmService.OperationLogGroup[parentAndChild[0]] as PropertyCollectionCore;
                    var childProperties = parentDataLocation?.Children.FirstOrDefault(x => x.Name == parentAndChild[1]);
                    if (childProperties != null)
                    {
                        childProperties.Value = binding;
                    }
                }

                // Returning null tells UpdatePropertyValue not to overwrite the property with a
                // value.
                return null;
            }
            // Elements under Mapping.XPath are normal node.
            else
            {
                switch (propertyMapper.ToType)
                {
                    case "Int":
                        value = propertyNavigator.GetNullableIntValueFromProperty(propertyMapper.XPath);
                        break;
                    case "Bool":
                        value = propertyNavigator.GetNullableBooleanValueFromProperty(propertyMapper.XPath);
                        break;
                    case "Enum":
                    case "String":
                        value = propertyNavigator.GetStringValueFromProperty(propertyMapper.XPath);
                        break;
                }
            }

            // A missing int, bool or string node ends the method here.
            if (value == null)
            {
                return null;
            }

            // DataLocation property's destination type is an enum.
            if (propertyMapper.ToType == "Enum" && propertyMapper.FromType == "String")
            {
                // ContainsKey compares the string read against the string keys, so a case
                // difference such as "stoplogging" is not mapped.
                if (propertyMapper.ValueMapper.ContainsKey(value))
                {
                    value = propertyMapper.ValueMapper[value];
                }
            }

            return value;
        }

        /// <summary>
        /// The name "OperationLog" selects operationProperties, and any other name selects
        /// alarmProperties. Leaf keys are updated themselves, while Struct keys are updated only
        /// through their children. An absent section writes nothing.
        /// </summary>
        private void MigrateProperties(string parentNodeName)
        {
            var parentORoperationLogNode = this._alarmServiceReader.ServiceXmlNavigator.SelectNode("/SoImagine/Services/Alarms/" + parentNodeName);
            if (parentORoperationLogNode == null)
            {
                return;
            }

            var propertyList = parentNodeName.Equals("OperationLog") ? this.operationProperties : this.alarmProperties;
            foreach (var propertyMapper in propertyList)
            {
                if (!propertyMapper.Value.Any())
                {
                    this.UpdateProperty(parentNodeName, propertyMapper.Key);
                }
                else
                {
                    foreach (var childPropertyMapper in propertyMapper.Value)
                    {
                        this.UpdateProperty(parentNodeName, propertyMapper.Key, childPropertyMapper);
                    }
                }
            }
        }

        /// <summary>
        /// With a child, the child mapping supplies the XPath and type, and the path is
        /// "Parent;Child", e.g. "Operation Log;Enabled". Without one, the key supplies both.
        /// </summary>
        private void UpdateProperty(string parentNodeName, Model.Mapping parentProperty, Model.Mapping childProperty = null)
        {
            if (childProperty != null)
            {
                this.UpdatePropertyValue(parentProperty.PropertyPath + ";" + childProperty.PropertyPath, parentNodeName, childProperty);
            }
            else
            {
                this.UpdatePropertyValue(parentProperty.PropertyPath, parentNodeName, parentProperty);
            }
        }

        /// <summary>
        /// Selects the section node again on each call. A non-null value goes to OperationLogGroup
        /// for OperationLog, and to AllAlarmConfig for any other section. A null value leaves the
        /// existing domain value as it was.
        /// </summary>
        private void UpdatePropertyValue(string propertyPath, string parentNodeName, Model.Mapping propertyMapper)
        {
            var propertyNavigator = this._alarmServiceReader.ServiceXmlNavigator.SelectNode("/SoImagine/Services/Alarms/" + parentNodeName);
            var value = this.GeneratePropertyData(propertyPath, propertyMapper, propertyNavigator);
            if (value != null)
            {
                if (parentNodeName.Equals("OperationLog"))
                {
                    this._domainLayer.ProjectService.TargetService.AlarmService.OperationLogGroup[propertyPath] = value;
                }
                else
                {
                    if (this._domainLayer.ProjectService.TargetService.AlarmService.AllAlarmConfig == null)
                    {
                        // Makes sure AllAlarmConfig exists before the indexer writes to it. This
                        // runs only when a value is about to be stored.
                        this._domainLayer.ProjectService.TargetService.AlarmService.GetOrCreateAllAlarm();
                    }

                    this._domainLayer.ProjectService.TargetService.AlarmService.AllAlarmConfig[propertyPath] = value;
                }
            }
        }
    }
}
