/*
 * Represents a screen-design expression token that points at an alarm group or at a single alarm
 * inside a group, stored as a Target/Property pair plus a dotted selected-object name. Both
 * constructors first try to map the name to an alarm-group message, otherwise split it into target
 * and property, then let a stored binding source override Target, and finish by caching AlarmId
 * from the resolved selection. Script text, save dictionaries and binding dictionaries are all
 * derived from Target, Property and ActualName. Seven event subscriptions keep the name in step
 * with renames and removals of variables, folders, alarm records and groups, prefixing
 * "[undefined]" when the referenced alarm disappears. UnsubscribeEvents releases them, and cloning
 * unsubscribes the original before building the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Token of type AlarmGroupVariable; a one-segment ActualName selects an alarm group, while two
    /// or more segments select an alarm inside the group named by the first segment.
    /// </summary>
    public sealed class AlarmGroupVariableToken : VariableToken<AlarmGroupChangedArgs, AlarmRemoveBindingEvent>
    {
        #region constructors

        /// <summary>
        /// Rebuilds a token from a saved dictionary. Resolution only runs when both
        /// "SelectedObjectName" and "Property" are present as strings; otherwise only AlarmId is
        /// refreshed.
        /// </summary>
        public AlarmGroupVariableToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject)
            : base(service, parentNode, data, rootObject)
        {
            IsBindingSupport = true;
            Type = TokenTypes.AlarmGroupVariable;
            // Registers this instance's seven extra event handlers; CloneInternal later releases
            // them on the original token.
            InitializeAdditionalEvent();

            string selectedObjectName;
            string property;

            if (TOAHelper.GetStringPropertiesFromDictionary("SelectedObjectName", data, out selectedObjectName) &&
                TOAHelper.GetStringPropertiesFromDictionary("Property", data, out property))
            {
                string targetName;
                string propertyName;

                // The name and property are joined first, so "G1" with "Msg" is tested as "G1.Msg"
                // against the alarm-group message mapping.
                if (ObjectTypeHelper.GetAlarmGroupMessageAlarmTargetAndProperty(string.Concat(selectedObjectName, ".", property), Service, out targetName, out propertyName))
                {
                    SetAlarmGroupPropertyAndTarget(targetName, propertyName, selectedObjectName);
                }
                else if (selectedObjectName.Contains('.'))
                {
                    Target = selectedObjectName;
                    Property = property;
                    string sourceName = GetSourceNameFromBinding();
                    if (!string.IsNullOrEmpty(sourceName))
                    {
                        Target = sourceName;
                    }
                }
                else
                {
                    // Uses the Property value set by the base constructor, not the local property
                    // read above.
                    Property = Property.RemoveHeadToFindFirstChar('.');

                    // Holds the group type first and is then reused to receive the group id on the
                    // second lookup.
                    int alarmGroupType;

                    // for an undefined token of the system error group use that group's name, else the name of the alarm group id
                    if (IsInvalidSelectedObjectName(ActualName) &&
                        TOAHelper.GetIntPropertiesFromDictionary("AlarmGroupType", data, out alarmGroupType))
                    {
                        if (alarmGroupType == (int)AlarmGroupType.SystemError)
                        {
                            // Each step is null-conditional, so a missing service or system error
                            // group leaves Target unchanged.
                            Target = Service?.AlarmService?.SystemErrorGroup?.GroupName ?? Target;
                        }
                        else if (TOAHelper.GetIntPropertiesFromDictionary("AlarmGroupID", data, out alarmGroupType))
                        {
                            Target = Service?.AlarmService?.FindGroupById(alarmGroupType)?.Name ?? Target;
                        }
                    }

                    string sourceName = GetSourceNameFromBinding();
                    if (!string.IsNullOrEmpty(sourceName))
                    {
                        Target = sourceName;
                    }
                }
            }
            // Runs after Target is final, so AlarmId matches the resolved selection, or is -1 when
            // it is not an alarm.
            UpdateAlarmId();
        }

        /// <summary>
        /// Builds a token from a parsed script node, using the node's name without its namespace
        /// prefix.
        /// </summary>
        public AlarmGroupVariableToken(ITargetService service, TokenNode parentNode, ScriptNode node) 
            : base(service, parentNode, node)
        {
            IsBindingSupport = true;
            Type = TokenTypes.AlarmGroupVariable;
            InitializeAdditionalEvent();

            var scriptStr = TOAHelper.GetNameWithoutNamespace(ScriptNode);
            string targetName;
            string propertyName;

            if (ObjectTypeHelper.GetAlarmGroupMessageAlarmTargetAndProperty(scriptStr, Service, out targetName, out propertyName))
            {
                // The first dotted segment is the group name that was written, used below to
                // decide whether the binding source names something else.
                var selectedObjectName = scriptStr.Split('.').First();
                SetAlarmGroupPropertyAndTarget(targetName, propertyName, selectedObjectName);
            }
            else
            {
                // The head is trimmed up to the first '.' before the remainder is split into
                // target and property.
                var values = GetTargetAndProperty(scriptStr.RemoveHeadToFindFirstChar('.'));
                Target = values.Item1;
                Property = values.Item2;

                var sourceName = GetSourceNameFromBinding();
                // The binding source wins only when it is non-empty and differs ordinally from the
                // parsed target.
                if (!string.IsNullOrEmpty(sourceName) && string.CompareOrdinal(sourceName, Target) != 0)
                {
                    Target = sourceName;
                }
            }
            UpdateAlarmId();
        }
        #endregion

        #region private methods

        private string GetSourceNameFromVariableBinding()
        {
            return GetSourceNameFromBinding();
        }

        /// <summary>
        /// Applies a resolved message target and property, then lets a binding source replace
        /// Target when it differs from orgTargetName, the name originally written.
        /// </summary>
        private void SetAlarmGroupPropertyAndTarget(string targetName, string propertyName, string orgTargetName)
        {
            Target = targetName;
            Property = propertyName;
            var sourceName = GetSourceNameFromVariableBinding();
            if (!string.IsNullOrEmpty(sourceName) && string.CompareOrdinal(sourceName, orgTargetName) != 0)
            {
                Target = sourceName;
            }
        }

        #endregion

        #region public properties

        /// <summary>
        /// Identifier of the selected alarm, or -1 when the selection is a group or cannot be
        /// resolved; the record and variable event handlers match against it.
        /// </summary>
        public int AlarmId { get; set; }

        /// <summary>
        /// Alarm groups offered as selectable objects; UpdateSelectedObjectName looks up renamed
        /// groups here by exact name.
        /// </summary>
        public override IEnumerable<IPropertyObject> Objects
        {
            get
            {
                return ObjectTypeHelper.GetAlarmGroupsAsIPropertyObject(Service.AlarmService, true);
            }
        }

        /// <summary>
        /// Setting the name re-resolves the selection, so AlarmId always follows the latest value.
        /// </summary>
        public override string SelectedObjectName
        {
            get
            {
                return base.SelectedObjectName;
            }
            set
            {
                base.SelectedObjectName = value;
                UpdateAlarmId();
            }
        }

        /// <summary>
        /// Prefix written by ToScript for tokens that do not map to a message variable.
        /// </summary>
        protected override string Namespace
        {
            get { return "@AlarmGroup"; }
        }

        /// <summary>
        /// Used as the binding type key when reading binding sources and as the saved TargetType of
        /// undefined tokens.
        /// </summary>
        protected override string TypeString
        {
            get
            {
                return "AlarmGroup";
            }
        }

        private bool IsSelectedAlarm
        {
            get { return GetSelectedObject() is IAlarm; }
        }
        #endregion

        #region public override methods

        public override string ToScript()
        {
            string targetName;
            string propertyName;

            if (ObjectTypeHelper.GetAlarmGroupMessageVariableTargetAndProperty(Target + "." + Property, Service, out targetName,
                out propertyName))
            {
                return string.Concat("@Variable.", targetName, ".", propertyName);
            }

            return string.Concat(Namespace, ".", GetDuplicatedTargetName());
        }
        #endregion

        #region public static method

        /// <summary>
        /// Builds a token from the default dictionary, so it goes through the dictionary
        /// constructor's resolution path.
        /// </summary>
        public static AlarmGroupVariableToken CreateDefault(ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
        {
            IDictionary<string, object> dictionary = TOAHelper.CreateDefaultDictionary();
            return new AlarmGroupVariableToken(service, parentNode, dictionary, rootObject);
        }
        #endregion

        #region protected override methods

        #region shared Events

        /// <summary>
        /// Releases the base subscriptions and then the seven held here; null-conditional calls
        /// keep this a no-op when no event handler is available.
        /// </summary>
        public override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            ServiceEventHandler?.Unsubscribe(varChangedEvent);
            ServiceEventHandler?.Unsubscribe(varDeletedEvent);
            ServiceEventHandler?.Unsubscribe(recordChangedEvent);
            ServiceEventHandler?.Unsubscribe(recordDeletedEvent);
            ServiceEventHandler?.Unsubscribe(folderChangedEvent);
            ServiceEventHandler?.Unsubscribe(typeNameChangedEvent);
            ServiceEventHandler?.Unsubscribe(alarmGroupRemoveBindingEventToken);
        }

        /// <summary>
        /// The original is unsubscribed before the copy is built; the copy subscribes again in its
        /// own constructor, so only the clone keeps reacting to events.
        /// </summary>
        protected override IToken CloneInternal()
        {
            UnsubscribeEvents();
            return new AlarmGroupVariableToken(Service, ParentNode, GetCloneDictionary(false), PropertyObject);
        }

        /// <summary>
        /// Tags the binding as Alarm or AlarmGroup according to the selected object, but only when
        /// the base dictionary carries "BindingType". Add throws if the base already supplied
        /// "AlarmBindObjectType".
        /// </summary>
        protected override IDictionary<string, object> GetBindingDictionary()
        {
            IDictionary<string, object> obj = base.GetBindingDictionary();
            if (!IsSelectedAlarm)
            {
                if (obj.ContainsKey("BindingType"))
                {
                    obj.Add("AlarmBindObjectType", AlarmBindObjectType.AlarmGroup);
                }
            }
            else
            {
                if (obj.ContainsKey("BindingType"))
                {
                    obj.Add("AlarmBindObjectType", AlarmBindObjectType.Alarm);
                }
            }
            return obj;
        }

        /// <summary>
        /// One segment yields a group source from the helper; more segments yield an alarm source
        /// built here. A null ActualName gives zero names and falls to the else branch, where the
        /// inner check fails, so an empty dictionary is returned.
        /// </summary>
        protected override IDictionary<string, object> GetBindingSourceDictionary()
        {
            IDictionary<string, object> dictionary = new Dictionary<string, object>();
            string[] names = ActualName?.Split('.') ?? new string[0];
            var selectedObject = GetSelectedObject();
            var nameLength = names.Count();
            if (nameLength == 1)
            {
                IAlarmGroup alarmGroup = selectedObject as IAlarmGroup;
                dictionary = TOAHelper.GetAlarmGroupBindingSourceDictionary(alarmGroup, Property);
                // An unresolved group still records the typed name and marks Expression as -1.
                if (alarmGroup == null)
                {
                    dictionary["Name"] = ActualName;
                    dictionary["Expression"] = -1;
                }
            }
            else
            {
                IAlarm alarm = selectedObject as IAlarm;
                if (names.Count() > 1)
                {
                    dictionary.Add("Type", "IdentifierName");
                    dictionary.Add("Source", new Dictionary<string, object>());
                    dictionary.Add("ObjectType", "Alarm");
                    dictionary.Add("AlarmBindObjectType", AlarmBindObjectType.Alarm);

                    var propertyObject = new Dictionary<string, object>();
                    // An empty Property defaults to "Message".
                    propertyObject.Add("Name", string.IsNullOrEmpty(Property) ? "Message" : Property);
                    dictionary.Add("Property", propertyObject);

                    PopulateAlarmProperties(alarm, ref dictionary, selectedObject, names);
                }
            }
            return dictionary;
        }

        protected override string GetBindingTypeName()
        {
            return "Alarm";
        }

        /// <summary>
        /// Writes Target and Property in one of three forms: as the mapped variable when
        /// Target.Property names a message variable, as plain Target/Property with TargetType
        /// "AlarmGroup" when undefined, or with HideObjectName set and Property folded into
        /// "Target.Property".
        /// </summary>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);

            string variableName;
            string alarmName;
            var scriptStr = Target + "." + Property;
            if (ObjectTypeHelper.GetAlarmGroupMessageVariableTargetAndProperty(scriptStr, Service, out variableName, out alarmName))
            {
                UpdateDictionary(variableName, alarmName, "Variable", ref dictionary);
            }
            else if (IsUndefined)
            {
                UpdateDictionary(Target, Property, TypeString, ref dictionary);
            }
            else
            {
                dictionary["HideObjectName"] = true;
                if (dictionary.ContainsKey("Property"))
                {
                    dictionary["Property"] = string.Concat(Target, ".", Property);
                }
            }

            // The AlarmGroupType and AlarmGroupID written here are what the dictionary constructor
            // reads back to rename an undefined token.
            if (!string.IsNullOrEmpty(ActualName))
            {
                string targetName;
                var firstName = ActualName.Split('.').First();
                // Only the first segment is resolved, so an alarm name such as "G1.Var1_High" is
                // looked up as group "G1".
                var alarmGroup = ObjectTypeHelper.GetAlarmGroupTargetObject(firstName, Service, out targetName, false) as IAlarmGroup;
                if (alarmGroup != null)
                {
                    dictionary.Add("AlarmGroupType", alarmGroup.GroupType);
                    dictionary.Add("AlarmGroupID", alarmGroup.GroupId);
                }
                else
                {
                    // Alarm with id -1 marks a group that could not be resolved. Add throws if
                    // the base dictionary already holds these keys.
                    dictionary.Add("AlarmGroupType", AlarmGroupType.Alarm);
                    dictionary.Add("AlarmGroupID", -1);
                }
                CreateBindingObj();
            }
        }

        /// <summary>
        /// Resolves ActualName through the alarm-group helper; one segment can yield a group and
        /// more segments an alarm.
        /// </summary>
        protected override IPropertyObject GetSelectedObjectInternal()
        {
            string name;
            return ObjectTypeHelper.GetAlarmGroupTargetObject(ActualName, Service, out name, false);
        }

        /// <summary>
        /// Returns the name implied by a stored binding source, or empty when there is no selected
        /// name, no root screen, or no "Source" entry.
        /// </summary>
        protected override string GetSourceNameFromBinding()
        {
            if (!string.IsNullOrEmpty(SelectedObjectName) && RootScreenModel != null)
            {
                var screenID = RootScreenModel.Id;
                var screenName = RootScreenModel.Identifier;

                var bindingSource = Service?.BindingService?.GetBindingSource(screenID, screenName, GetBindingID(), TypeString);

                object sourceObj;
                if (bindingSource != null && bindingSource.Count > 0 && bindingSource.TryGetValue("Source", out sourceObj))
                {
                    var source = Service.BindingService.CreateBindingSource(GetBindingTypeName(), sourceObj as IDictionary<string, object>);

                    source?.Synchronize();

                    List<string> splitNames = source?.ElementName?.Split('.').ToList();
                    if (splitNames != null)
                    {
                        // Drops the last segment. For ElementName "G1.Var1.High.Message" this
                        // leaves G1, Var1 and High; for "G1.Message" it leaves only G1.
                        splitNames.RemoveAt(splitNames.LastIndexOf(splitNames.LastOrDefault() ?? string.Empty));

                        // alarm symbol
                        if (splitNames.Count > 2)
                        {
                            // undefined case
                            if (splitNames[0] == "[undefined]" && source.SourceValue.ContainsKey("AlarmGroupName"))
                            {
                                splitNames[0] = "[undefined]" + source.SourceValue["AlarmGroupName"];
                            }

                            // remove the last token
                            var lastSplitted = splitNames.Last();
                            splitNames.RemoveAt(splitNames.LastIndexOf(lastSplitted));

                            // Continuing the example, High is removed and re-attached with '_',
                            // giving "G1.Var1_High"; PopulateAlarmProperties later splits on '_'
                            // to recover variable name and level.
                            return string.Join(".", splitNames) + "_" + lastSplitted;
                        }
                        else
                            return string.Join(".", splitNames);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The base handlers are set up first; each subscription token is kept in a field so
        /// UnsubscribeEvents can release it, and stays null when ServiceEventHandler is null.
        /// </summary>
        protected override void InitializeAdditionalEvent()
        {
            base.InitializeAdditionalEvent();

            varChangedEvent = ServiceEventHandler?.Subscribe<VariableModifiedBindingEvent>(x => UpdateVarSourceOnRename(x));
            varDeletedEvent = ServiceEventHandler?.Subscribe<VariableRemoveBindingEvent>(x => UpdateVarSourceOnRemove(x));
            recordChangedEvent = ServiceEventHandler?.Subscribe<AlarmRecordModifiedBindingEvent>(x => UpdateAlarmRecordOnRename(x));
            recordDeletedEvent = ServiceEventHandler?.Subscribe<AlarmRecordRemoveBindingEvent>(x => UpdateAlarmRecordOnRemove(x));
            folderChangedEvent = ServiceEventHandler?.Subscribe<VariableFolderRenamedEvent>(x => UpdateVariableFolderOnRename(x));
            alarmGroupRemoveBindingEventToken = ServiceEventHandler?.Subscribe<AlarmGroupRemoveBindingEvent>(
                x => DeleteAlarmGroup(x.EventArgs));
            typeNameChangedEvent = ServiceEventHandler?.Subscribe<VariableTypeNameChangedEvent>(x => UpdateVarTypeNameChanged(x));
        }

        /// <summary>
        /// The argument only decides which kind is expected (one segment means group, otherwise
        /// alarm); the check itself uses the currently selected object. A null name gives zero
        /// segments and so expects an alarm.
        /// </summary>
        protected override bool IsInvalidSelectedObjectName(string objectName)
        {
            var invalidName = true;
            var names = objectName?.Split('.') ?? new string[0];
            var selectedObject = GetSelectedObject();
            switch (names.Length)
            {
                case 1:
                    invalidName = !(selectedObject is IAlarmGroup);
                    break;
                default:
                    invalidName = !(selectedObject is IAlarm);
                    break;
            }

            return invalidName;
        }

        /// <summary>
        /// Ignores arguments of other types; otherwise the screen is flagged modified before the
        /// base removal logic runs on the argument's string form.
        /// </summary>
        protected override void UpdateSourceOnRemove(object args)
        {
            var targetArgs = args as AlarmRemoveBindingEvent;
            if (targetArgs == null)
            {
                return;
            }

            UpdateModifiedScreen();
            UpdateSourceOnRemoveInternal(targetArgs.ToString());
        }

        /// <summary>
        /// Ignores arguments of other types and forwards the new and old group names.
        /// </summary>
        protected override void UpdateSourceOnRename(object args)
        {
            var targetArgs = args as AlarmGroupChangedArgs;
            if (targetArgs == null)
            {
                return;
            }
            UpdateSourceOnRenameInternal(targetArgs.Name, targetArgs.OldName);
        }

        /// <summary>
        /// An undefined token may already carry the new name, so it is replaced by itself: the text
        /// stays the same but the change is raised once a group with that name exists.
        /// </summary>
        protected override void UpdateSourceOnRenameInternal(string newName, string oldName)
        {
            if (IsUndefined)
            {
                UpdateSelectedObjectName(newName, newName);
            }
            else
            {
                UpdateSelectedObjectName(newName, oldName);
            }

        }

        #endregion

        #region private methods

        /// <summary>
        /// Overwrites the three keys only when all of them already exist; otherwise the dictionary
        /// is left untouched.
        /// </summary>
        private static void UpdateDictionary(string targetName, string propertyName, string key,
            ref IDictionary<string, object> dictionary)
        {
            if (dictionary.ContainsKey("SelectedObjectName") && dictionary.ContainsKey("Property") &&
                dictionary.ContainsKey("TargetType"))
            {
                dictionary["SelectedObjectName"] = targetName;
                dictionary["Property"] = propertyName;
                dictionary["TargetType"] = key;
            }
        }

        /// <summary>
        /// Reacts only for alarm-level names (two or more segments) whose group is among those
        /// removed, and then only flags the screen as modified without changing the name.
        /// </summary>
        private void DeleteAlarmGroup(List<AlarmGroupInfo> eventArgs)
        {
            if (eventArgs == null)
            {
                return;
            }

            var alarmGroupNames = eventArgs.Select(alarmGroup => alarmGroup.AlarmGroupName);

            var names = ActualName?.Split('.') ?? new string[0];
            if (names.Length >= 2 && alarmGroupNames.Contains(names[0]))
            {
                UpdateModifiedScreen();
            }
        }

        /// <summary>
        /// Returns the alarm's display name from the helper, or empty when the id is not found.
        /// </summary>
        private string GetAlarmNameFromAlarmId(int id)
        {
            var alarm = Service?.AlarmService?.FindById(id);
            if (alarm != null)
            {
                return ObjectTypeHelper.GetAlarmName(alarm);
            }
            return string.Empty;
        }

        /// <summary>
        /// For a resolved alarm, variable, level, id and group keys are added only if the alarm's
        /// variable exists. For an unresolved one, the name parts after the group supply them, with
        /// -1 as Expression and as any id that cannot be found.
        /// </summary>
        private void PopulateAlarmProperties(IAlarm ia, ref IDictionary<string, object> bindingDict,
            IPropertyObject po, string[] sp)
        {
            if (ia != null)
            {
                var alarmVaribleName = AlarmRecordHelper.GetAlarmVariableName(ia);
                var variable = Service.VariableService.FindByName(alarmVaribleName);
                if (variable != null)
                {
                    bindingDict.Add("VariableName", alarmVaribleName);
                    bindingDict.Add("VariableId", variable.Id);
                    bindingDict.Add("Level", ia.AlarmType.ToString());
                    bindingDict.Add("Expression", ia.Id);
                    bindingDict.Add("AlarmGroupId", ia.AlarmGroupId);
                    var alarmGroup = Service?.AlarmService?.AlarmGroups?.FirstOrDefault(x => x.GroupId == ia.AlarmGroupId);
                    bindingDict.Add("AlarmGroupName", alarmGroup?.Name);
                    // Name follows "id.variable.level", e.g. "12.Var1.High"; the unresolved branch
                    // uses -1 as the id.
                    bindingDict.Add("Name", $"{ia.Id}.{alarmVaribleName}.{ia.AlarmType}");
                }
            }
            else
            {
                var alarmGroup = po as IAlarmGroup;
                var firstObject = sp.First();
                sp = sp.Skip(1).ToArray();
                if (sp.Length > 0)
                {
                    string[] alarmVariableName = new string[] { };
                    // The last segment containing '_' wins; "Var1_High" gives variable "Var1" and
                    // level "High". At least one such segment is required, since First() on the
                    // empty array throws.
                    foreach (var name in sp)
                    {
                        if (name.Contains("_"))
                        {
                            alarmVariableName = name.Split('_');
                        }
                    }

                    var variableName = alarmVariableName.First();
                    var level = alarmVariableName.Last();
                    bindingDict.Add("VariableName", variableName);
                    bindingDict.Add("Level", level);
                    bindingDict.Add("Expression", -1);
                    bindingDict.Add("Name",$"{-1}.{variableName}.{level}");
                    var variable = Service.VariableService.FindByName(variableName);
                    if (variable != null)
                    {
                        bindingDict.Add("VariableId", variable.Id);
                    }
                    else
                    {
                        bindingDict.Add("VariableId", -1);
                    }
                }

                // Without a resolved group the first segment is kept as the group name with id -1.
                if (alarmGroup == null)
                {
                    bindingDict.Add("AlarmGroupId", -1);
                    bindingDict.Add("AlarmGroupName", firstObject);
                }
                else
                {
                    bindingDict.Add("AlarmGroupId", alarmGroup.GroupId);
                    bindingDict.Add("AlarmGroupName", alarmGroup.Name);
                }
            }
        }

        /// <summary>
        /// Re-resolves the selected object each time, so it reflects any rename or removal handled
        /// before the call.
        /// </summary>
        private void UpdateAlarmId()
        {
            var selectedObject = GetSelectedObject();
            var selectedAlarm = selectedObject as IAlarm;
            if (selectedAlarm != null)
            {
                AlarmId = selectedAlarm.Id;
            }
            else
            {
                AlarmId = -1;
            }
        }

        /// <summary>
        /// Marks the token undefined when one of the removed records has this token's AlarmId.
        /// </summary>
        private void UpdateAlarmRecordOnRemove(object args)
        {
            var targetArgs = args as AlarmRecordRemoveBindingEvent;
            if (targetArgs == null)
            {
                return;
            }

            var names = ActualName?.Split('.') ?? new string[0];
            // Names of length 0 or 2 always go on to the id check; other lengths go on only when a
            // removed record's group matches the first segment.
            if (names.Length != 0 && names.Length != 2 && targetArgs.EventArgs.All(x => x.AlarmGroupName != names[0]))
            {
                return;
            }

            if (targetArgs.EventArgs.Any(a => a.AlarmRecordCollection.Any(y => y.AlarmRecordId == AlarmId)) && !IsUndefined)
            {
                // The IsUndefined guard above keeps the "[undefined]" prefix from being added
                // twice.
                selectedObjectName = "[undefined]" + selectedObjectName;
                RaiseSelectedObjectNameChangedNoStack();
            }
        }

        /// <summary>
        /// Handles an alarm record rename for tokens whose first segment names the affected group.
        /// </summary>
        private void UpdateAlarmRecordOnRename(object args)
        {
            var targetArgs = args as AlarmRecordModifiedBindingEvent;
            if (targetArgs == null)
            {
                return;
            }

            var names = ActualName?.Split('.') ?? new string[0];
            if (names.Length < 2 || names[0] != targetArgs.AlarmGroupName)
            {
                return;
            }

            // An undefined token is revived when its stored alarm part now equals the renamed
            // record's name; AlarmId is refreshed before the change is raised.
            if (IsUndefined)
            {
                var alarmName = GetAlarmNameFromAlarmId(targetArgs.AlarmRecordId);

                if (string.Join(".", names.Skip(1)) == alarmName)
                {
                    UpdateAlarmId();
                    RaiseSelectedObjectNameChangedNoStack();
                }
            }
            else
            {
                // A defined token only reacts to its own record; the old alarm part is replaced by
                // the record's current name.
                if (AlarmId != targetArgs.AlarmRecordId)
                {
                    return;
                }

                var alarmName = GetAlarmNameFromAlarmId(targetArgs.AlarmRecordId);
                var oldName = string.Join(".", names.Skip(1));

                if (!string.IsNullOrEmpty(oldName) && !string.IsNullOrEmpty(alarmName))
                {
                    selectedObjectName = selectedObjectName.Replace(oldName, alarmName);
                    RaiseSelectedObjectNameChangedNoStack();
                }
            }
        }

        /// <summary>
        /// Swaps compare for the name of an existing object named newName. With old "G1", new "G2"
        /// and ActualName "G1.Var1_High", the result is "G2.Var1_High" once G2 exists.
        /// </summary>
        private void UpdateSelectedObjectName(string newName, string compare)
        {
            if (SelectedObjectName == null || compare == null)
            {
                return;
            }

            if (ActualName?.Contains(compare) ?? false)
            {
                var realName = Objects.FirstOrDefault(x => x.Name == newName)?.Name;
                if (!string.IsNullOrEmpty(realName))
                {
                    selectedObjectName = selectedObjectName.Replace(compare, realName);
                    RaiseSelectedObjectNameChangedNoStack();
                }
            }
        }

        /// <summary>
        /// Folder renames only concern alarm-level names. An undefined token re-raises when a
        /// segment equals the new folder name; a defined one rewrites its alarm part from AlarmId
        /// when a segment equals the old folder name.
        /// </summary>
        private void UpdateVariableFolderOnRename(object args)
        {
            var targetArgs = args as VariableFolderRenamedEvent;
            if (targetArgs == null)
            {
                return;
            }

            var names = ActualName?.Split('.') ?? new string[0];
            if (names.Length < 2)
            {
                return;
            }

            if (IsUndefined)
            {
                if (names.Skip(1).Any(x => x == targetArgs.EventArgs.Name))
                {
                    RaiseSelectedObjectNameChangedNoStack();
                }
            }
            else
            {
                if (!names.Skip(1).Any(x => x == targetArgs.OldName))
                {
                    return;
                }

                var oldName = string.Join(".", names.Skip(1));
                if (!string.IsNullOrEmpty(oldName))
                {
                    var alarm = Service?.AlarmService?.FindById(AlarmId);
                    selectedObjectName = selectedObjectName.Replace(oldName, ObjectTypeHelper.GetAlarmName(alarm));
                    RaiseSelectedObjectNameChangedNoStack();
                }
            }
        }

        /// <summary>
        /// Works from AlarmId, so only a token with a resolvable alarm and alarm variable is
        /// affected; a removed variable with that id marks it undefined.
        /// </summary>
        private void UpdateVarSourceOnRemove(object args)
        {
            var targetArgs = args as VariableRemoveBindingEvent;
            if (targetArgs == null)
            {
                return;
            }

            var alarm = Service?.AlarmService?.FindById(AlarmId);
            string alarmVariableName = alarm != null ? AlarmRecordHelper.GetAlarmVariableName(alarm) : null;
            if (alarm != null && !string.IsNullOrEmpty(alarmVariableName))
            {
                // Falls back to -1 when the variable cannot be found.
                var variableId = Service?.VariableService?.FindByName(alarmVariableName)?.Id ?? -1;
                if (targetArgs.EventArgs.Any(a => a.Key == variableId) && !IsUndefined)
                {
                    selectedObjectName = "[undefined]" + selectedObjectName;
                    RaiseSelectedObjectNameChangedNoStack();
                }
            }
        }

        /// <summary>
        /// An undefined token is re-resolved when its alarm part contains the new variable name. A
        /// defined token compares the renamed variable's current full name with its alarm's
        /// variable name and, on a match, rewrites its alarm part.
        /// </summary>
        private void UpdateVarSourceOnRename(object args)
        {
            var targetArgs = args as VariableModifiedBindingEvent;
            if (targetArgs == null)
            {
                return;
            }

            var names = ActualName?.Split('.') ?? new string[0];
            if (names.Length < 2)
            {
                return;
            }

            if (IsUndefined)
            {
                if (string.Join(".", names.Skip(1)).Contains(targetArgs.NewName))
                {
                    UpdateAlarmId();
                    RaiseSelectedObjectNameChangedNoStack();
                }
            }
            else
            {
                var alarm = Service?.AlarmService?.FindById(AlarmId);
                string alarmVariableName = alarm != null ? AlarmRecordHelper.GetAlarmVariableName(alarm) : null;
                if (alarm != null && !string.IsNullOrEmpty(alarmVariableName))
                {
                    if ((Service?.VariableService?.FindById(targetArgs.Id)?.FullName ?? string.Empty) == alarmVariableName)
                    {
                        var oldName = string.Join(".", names.Skip(1));

                        if (!string.IsNullOrEmpty(oldName))
                        {
                            selectedObjectName = selectedObjectName.Replace(oldName, ObjectTypeHelper.GetAlarmName(alarm));
                            RaiseSelectedObjectNameChangedNoStack();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as a variable rename, but the defined case compares the event's new name
        /// directly with the alarm's variable name instead of looking the variable up by id.
        /// </summary>
        private void UpdateVarTypeNameChanged(object args)
        {
            var targetArgs = args as VariableTypeNameChangedEvent;
            if (targetArgs == null)
            {
                return;
            }

            var names = ActualName?.Split('.') ?? new string[0];
            if (names.Length < 2)
            {
                return;
            }

            if (IsUndefined)
            {
                if (string.Join(".", names.Skip(1)).Contains(targetArgs.NewName))
                {
                    UpdateAlarmId();
                    RaiseSelectedObjectNameChangedNoStack();
                }
            }
            else
            {
                var alarm = Service?.AlarmService?.FindById(AlarmId);
                string alarmVariableName = alarm != null ? AlarmRecordHelper.GetAlarmVariableName(alarm) : null;
                if (alarm != null && !string.IsNullOrEmpty(alarmVariableName))
                {
                    if (targetArgs.NewName == alarmVariableName)
                    {
                        var oldName = string.Join(".", names.Skip(1));

                        if (!string.IsNullOrEmpty(oldName))
                        {
                            selectedObjectName = selectedObjectName.Replace(oldName, ObjectTypeHelper.GetAlarmName(alarm));
                            RaiseSelectedObjectNameChangedNoStack();
                        }
                    }
                }
            }
        }
        #endregion
        #endregion

        #region private binding events

        /// <summary>
        /// Subscription tokens from InitializeAdditionalEvent, released in UnsubscribeEvents.
        /// </summary>
        private IEventSubscriptionToken alarmGroupRemoveBindingEventToken;
        private IEventSubscriptionToken folderChangedEvent;
        private IEventSubscriptionToken recordChangedEvent;
        private IEventSubscriptionToken recordDeletedEvent;
        private IEventSubscriptionToken typeNameChangedEvent;
        private IEventSubscriptionToken varChangedEvent;
        private IEventSubscriptionToken varDeletedEvent;
        #endregion
    }
}
