/*
 * Records one change to user-defined types (arrays, structures, structure elements) as an undoable
 * command, chosen by the action in the args: add, delete, paste or property edit. The constructor
 * builds a localized description and fills two dictionaries that map each action to its redo and
 * undo handler; ConcreteRedo and ConcreteUndo look the handler up, run it, then ask the service to
 * refresh the variable editor and publish an item-count update. Removed types are snapshotted as
 * JSON in a temp file before removal, and re-adding reads that file back through the service.
 * Property edits set the old or new value on each targeted type and notify the matching item view
 * model.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.Variables.UserDefinedDataType.ViewModels;
using Bellero.SharedInterfaces.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Bellero.Infrastructure.Constants;
using Bellero.Utilities;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Variables.VariableUndoableCommands
{
    /// <summary>
    /// Add and Paste are reversed by removing, Delete by re-adding from the snapshot, and
    /// EditProperty by writing back the old value.
    /// </summary>
    public class UdtUndoableCommand : ExtendedUndoableCommand
    {
        #region Private Fields

        /// <summary>
        /// Counter shared by every instance, used to build unique temp file names; it goes up when
        /// a snapshot is written and down when an Add or Paste command deletes its snapshot after
        /// re-adding.
        /// </summary>
        private static int tempFileId = 0;
        private UdtUndoableCommandArgs args;
        /// <summary>
        /// Path of the current JSON snapshot; it stays null when no snapshot was written, and Add
        /// then finds no file and does nothing.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Stays null when no container is found, so the count-update publish is skipped.
        /// </summary>
        private IEventAggregator eventAggregator;
        /// <summary>
        /// Both dictionaries are keyed by the action in args; an action missing from them makes
        /// ConcreteRedo or ConcreteUndo throw KeyNotFoundException.
        /// </summary>
        private IDictionary<UndoableAction, Action> redoActionDictionary = new Dictionary<UndoableAction, Action>();
        private IDictionary<UndoableAction, Action> undoActionDictionary = new Dictionary<UndoableAction, Action>();

        #endregion

        #region Constructor

        public UdtUndoableCommand(UdtUndoableCommandArgs args) : base(null)
        {
            this.args = args;
            // The container is looked up as an application resource rather than injected.
            var unityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            if (unityContainer != null)
            {
                eventAggregator = unityContainer.Resolve<IEventAggregator>();
            }
            SetDescription();
            // The loop overwrites Description on each pass, so with several ids only the last id's
            // name ends up in the text.
            if (args.Action == UndoableAction.EditProperty)
            {
                foreach (var id in args.Ids)
                {
                    Description = GetName(id) + " " + args.PropertyName + " " + LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.ChangedTo) + " " + args.NewValue;
                }
            }
            // A delete is snapshotted here, while the types still exist, because the undo handler
            // for Delete only reads the file back and never writes it.
            if (args.Action == UndoableAction.Delete)
            {
                SaveTempLocation();
            }
            // Filled last, after args and the snapshot are in place; the handlers themselves only
            // run on redo or undo.
            LoadUndoRedoActionDictionary();
        }
        #endregion

        #region ExtendedUndoableCommand Members

        protected override void ConcreteRedo()
        {
            // Example: for a Delete command, redo runs Remove and undo runs Add.
            redoActionDictionary[args.Action]();
            args.Service.RaiseEventForVariableEditorRefresh();
            eventAggregator?.GetEvent<UpdateUniverseItemCount>().Publish(null);
        }

        /// <summary>
        /// Mirrors ConcreteRedo with the opposite handler, followed by the same refresh and count
        /// update.
        /// </summary>
        protected override void ConcreteUndo()
        {
            undoActionDictionary[args.Action]();
            args.Service.RaiseEventForVariableEditorRefresh();
            eventAggregator?.GetEvent<UpdateUniverseItemCount>().Publish(null);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Rebuilds the types stored in the snapshot file; it serves undo of Delete and redo of Add
        /// or Paste.
        /// </summary>
        private void Add()
        {
            if (File.Exists(fileName))
            {
                var deserializedProperties = JsonHelper.Deserialize(File.ReadAllText(fileName)) as List<object>;
                // For Add and Paste the view models' addition handlers are detached while the
                // types are recreated, and HandleRedoOfVariableTypeAddition passes the new types
                // to them directly instead.
                UnSubscribeEvents();
                var addedVariableTypes = AddVariableTypes(deserializedProperties);
                if (addedVariableTypes != null && addedVariableTypes.Count > 0)
                {
                    if (args.Action == UndoableAction.Add || args.Action == UndoableAction.Paste)
                    {
                        HandleRedoOfVariableTypeAddition(addedVariableTypes);
                    }
                    RaiseVariableAddedEvent(addedVariableTypes);
                }
                // For Add and Paste this also deletes the snapshot file, since the next Remove
                // writes a fresh one.
                SubscribeEvents();
            }
        }

        /// <summary>
        /// Entries that are not string-keyed dictionaries, or for which the service creates no
        /// type, are skipped, so the result can be shorter than the input.
        /// </summary>
        private IList<IVariableType> AddVariableTypes(List<object> deserializedProperties)
        {
            var addedVariableTypes = new List<IVariableType>();
            foreach (var key in deserializedProperties)
            {
                var deserializedProperty = key as Dictionary<string, object>;
                if (deserializedProperty != null)
                {
                    var varType = args.Service.CreateVariableTypeFromJsonData(deserializedProperty);
                    if (varType != null)
                    {
                        addedVariableTypes.Add(varType);
                    }
                }
            }
            return addedVariableTypes;
        }

        /// <summary>
        /// Ids that match neither a variable type nor a structure element are skipped.
        /// </summary>
        private void GetAllVariableTypes(IList<IVariableType> varTypes)
        {
            foreach (var id in args.Ids)
            {
                var varType = GetVariableType(id);
                if (varType != null)
                {
                    varTypes.Add(varType);
                }
            }
        }

        /// <summary>
        /// Works out the count and kind used in multi-item descriptions.
        /// </summary>
        private int GetCountAndType(out UdtTypes udtType)
        {
            var count = 0;
            IList<IVariableType> typesToBeRemoved = new List<IVariableType>();
            GetAllVariableTypes(typesToBeRemoved);
            int arrayCount = 0, structCount = 0, members = 0;
            foreach (var type in typesToBeRemoved)
            {
                switch (type.VarTypeName)
                {
                    case UdtTypes.Array:
                        arrayCount++;
                        break;
                    case UdtTypes.Structure:
                        structCount++;
                        break;
                    case UdtTypes.StructureElement:
                        members++;
                        break;
                }
            }

            // When every id resolved to the same kind, that kind and the full id count are used;
            // example: three ids that are all arrays give Array and 3.
            if (arrayCount == args.Ids.Count || structCount == args.Ids.Count || members == args.Ids.Count)
            {
                udtType = typesToBeRemoved.FirstOrDefault()?.VarTypeName ?? UdtTypes.Structure;
                count = args.Ids.Count;
            }
            else
            {
                // Mixed selections count structures only; example: two structures and one element
                // give Structure and 2, as the element is taken to belong to a deleted structure.
                count = typesToBeRemoved.Count(x => x.VarTypeName == UdtTypes.Structure);
                udtType = UdtTypes.Structure;
            }
            return count;
        }

        private string GetMultipleVariableTypesPastedDescription(UdtTypes type, int count)
        {
            if (type == UdtTypes.Array)
            {
                return LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.Paste_Label) + " " + count + " " + LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "ARRAYS");
            }
            return LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.Paste_Label) + " " + count + " " + LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "STRUCTURES");
        }


        /// <summary>
        /// Array and Structure have their own labels; any other kind is described as structure
        /// elements.
        /// </summary>
        private string GetMultipleVariableTypesRemovedDescription(UdtTypes type, int count)
        {
            if (type == UdtTypes.Array)
            {
                return LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "LABEL_DELETE") + " " + count + " " + LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "ARRAYS");
            }
            if (type == UdtTypes.Structure)
            {
                return LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "LABEL_DELETE") + " " + count + " " + LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "STRUCTURES");
            }
            return LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "LABEL_DELETE") + " " + count + " " + LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "STRUCTUREELEMENTS");
        }

        /// <summary>
        /// Returns an empty string when the id is not found.
        /// </summary>
        private string GetName(int id)
        {
            var varType = GetVariableType(id);
            var varName = string.Empty;
            if (varType != null)
            {
                if (args.UdtType == UdtTypes.StructureElement)
                {
                    // Elements are shown qualified by their parent, as "Parent.Name", or ".Name"
                    // when there is no parent.
                    varName = $"{varType.Parent?.Name}.{varType.Name}";
                }
                else
                {
                    varName = varType.Name;
                }
            }
            return varName;
        }

        /// <summary>
        /// A single id gives the paste label plus that item's name; several ids give a count and
        /// kind from GetCountAndType.
        /// </summary>
        private string GetPasteActionDescription()
        {
            if (args.Ids.Count > 1)
            {
                var count = GetCountAndType(out var type);
                return GetMultipleVariableTypesPastedDescription(type, count);
            }
            return LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.Paste_Label) + " " +
                GetName(args.Ids.FirstOrDefault());
        }

        private string GetRemoveActionDescription()
        {
            if (args.Ids.Count > 1)
            {
                var count = GetCountAndType(out var type);
                return GetMultipleVariableTypesRemovedDescription(type, count);
            }
            return LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "LABEL_DELETE") + " " +
                GetName(args.Ids.FirstOrDefault());
        }

        /// <summary>
        /// Variable types are tried first and structure elements second, so an id found in both
        /// resolves to the variable type.
        /// </summary>
        private IVariableType GetVariableType(int id)
        {
            var varType = args.Service.GetVariableTypeById(id);
            if (varType == null)
            {
                varType = args.Service.GetStructureElementById(id);
            }
            return varType;
        }

        /// <summary>
        /// Passes the recreated types straight to the array view model for arrays and to the
        /// structure view model for every other kind, marked as new types.
        /// </summary>
        private void HandleRedoOfVariableTypeAddition(IList<IVariableType> addedVariableTypes)
        {
            if (args.UdtType == UdtTypes.Array)
            {
                args.ArrayViewModel?.OnArrayVariableAdded(new VariableTypeAddedEvent(addedVariableTypes)
                { AddedVariableType = AddedUdtType.NewVariableTypes });
            }
            else
            {
                args.StructureViewModel?.OnStructureAdded(new VariableTypeAddedEvent(addedVariableTypes)
                { AddedVariableType = AddedUdtType.NewVariableTypes });
            }
        }

        /// <summary>
        /// Refreshes the items' property display after a property edit; the array view model is
        /// searched when its list exists, otherwise the structure view model.
        /// </summary>
        private void InvokePropertyChanged()
        {
            if (args?.Ids != null)
            {
                VariableTypeItemViewModel item = null;
                foreach (var id in args.Ids)
                {
                    if (args.ArrayViewModel?.ArrayTypes != null)
                    {
                        item = args.ArrayViewModel.ArrayTypes.FirstOrDefault(x =>
                        x.Model != null && x.Model.Id == id);
                    }
                    else if (args.StructureViewModel?.StructureTypes != null)
                    {
                        item = args.StructureViewModel.StructureTypes.FirstOrDefault(x =>
                        x.Model != null && x.Model.Id == id);

                    }
                    item?.OnPropertiesPropertyChanged(this,
                       new PropertyChangedWithNameEventArgs(args.ViewModelPropertyName) { ActualPropertyName = args.ViewModelPropertyName });
                }
            }
        }

        /// <summary>
        /// Add and Paste share both handlers, because a paste is undone and redone just like an
        /// add.
        /// </summary>
        private void LoadUndoRedoActionDictionary()
        {
            redoActionDictionary.Add(UndoableAction.Add, Add);
            redoActionDictionary.Add(UndoableAction.Delete, Remove);
            redoActionDictionary.Add(UndoableAction.Paste, Add);
            redoActionDictionary.Add(UndoableAction.EditProperty, RedoUpdateProperty);
            undoActionDictionary.Add(UndoableAction.Add, Remove);
            undoActionDictionary.Add(UndoableAction.Delete, Add);
            undoActionDictionary.Add(UndoableAction.Paste, Remove);
            undoActionDictionary.Add(UndoableAction.EditProperty, UndoUpdateProperty);
        }

        private void RaiseVariableAddedEvent(IList<IVariableType> addedVariableTypes)
        {
            // Restoring a deletion, or re-adding after an add or paste was undone: either way the types were
            // removed before and are added again.
            args.Service.RaiseEventForAddedVariableTypes(addedVariableTypes, AddedUdtType.PreviouslyRemovedVariableTypes);
        }

        private void RedoUpdateProperty()
        {
            SetProperty(args.NewValue);
        }

        /// <summary>
        /// An add or paste has no snapshot yet, so one is written before removing, for a later redo
        /// to rebuild from.
        /// </summary>
        private void Remove()
        {
            if (args.Action == UndoableAction.Add || args.Action == UndoableAction.Paste)
            {
                SaveTempLocation();
            }
            if (args.UdtType == UdtTypes.Array)
            {
                RemoveArrayType();
            }
            else
            {
                RemoveStructureType();
            }
        }

        /// <summary>
        /// Removes the selected arrays in dependency order: a type is removed only when no other
        /// selected array still uses it as its element type.
        /// </summary>
        private void RemoveArrayType()
        {
            var items = new Dictionary<string, List<string>>();
            IList<IVariableType> typesToBeRemoved = new List<IVariableType>();
            GetAllVariableTypes(typesToBeRemoved);
            foreach (var varType in typesToBeRemoved)
            {
                // Each name maps to the selected arrays whose element type is that name; example:
                // A has element type B, both selected, giving B → [A] and A → [].
                items.Add(varType.Name, typesToBeRemoved.Where(x => x.ElementTypeName == varType.Name)
                    .Select(x => x.Name).ToList());
            }
            // Each pass removes the entries with no remaining users and strips them from the other
            // lists; in the example A goes first, which empties B's list, and B goes in the next
            // pass.
            while (items.Count > 0)
            {
                var elements = items.Where(x => x.Value == null || x.Value.Count == 0);
                if (elements != null)
                {
                    foreach (var item in elements.ToList())
                    {
                        if (!args.Service.Remove(item.Key))
                        {
                            // A failed removal is still dropped from the map so the loop can go
                            // on, but the command is marked as not to be put on the redo stack.
                            CanAddToRedoStack = false;
                        }
                        items.Remove(item.Key);
                        foreach (var list in items.Where(x => x.Value.Contains(item.Key)).Select(x => x.Value).ToList())
                        {
                            list.Remove(item.Key);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Same ordering as RemoveArrayType, but a type waits while any selected structure has a
        /// child whose element type is that type's name.
        /// </summary>
        private void RemoveStructureType()
        {
            var items = new Dictionary<IVariableType, List<IVariableType>>();
            IList<IVariableType> typesToBeRemoved = new List<IVariableType>();
            GetAllVariableTypes(typesToBeRemoved);
            foreach (var varType in typesToBeRemoved)
            {
                var elements = new List<IVariableType>();
                var structs = typesToBeRemoved?.Where(x => x.VarTypeName == UdtTypes.Structure);
                if (structs != null && structs.Any())
                {
                    foreach (var item in structs)
                    {
                        // Only the structure's direct children are checked.
                        if (item.Children.FirstOrDefault(x => x.ElementTypeName == varType.Name) != null)
                        {
                            elements.Add(item);
                        }
                    }
                }
                items.Add(varType, elements);
            }
            while (items.Count > 0)
            {
                var elements = items.Where(x => x.Value == null || x.Value.Count == 0);
                foreach (var item in elements.ToList())
                {
                    // Removal goes by full name together with the parent's name, which is null for
                    // top-level types.
                    if (!args.Service.Remove(item.Key.FullName, item.Key.Parent?.Name))
                    {
                        CanAddToRedoStack = false;
                    }
                    items.Remove(item.Key);
                    foreach (var list in items.Where(x => x.Value.Contains(item.Key)).Select(x => x.Value).ToList())
                    {
                        list.Remove(item.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the save dictionaries of the targeted types into a new temp file; nothing is
        /// written when no id resolves or there is no temp directory.
        /// </summary>
        private void SaveTempLocation()
        {
            if (args == null || args.Service == null)
            {
                return;
            }
            var properties = new List<IDictionary<string, object>>();
            IVariableType varType = null;
            // Ids are taken in ascending order, so types are written, and later recreated, in id
            // order.
            foreach (var id in args.Ids.OrderBy(x => x))
            {
                varType = GetVariableType(id);
                if (varType != null)
                {
                    properties.Add(varType.GetSaveDictionary());
                }
            }
            if (ProjectPaths.TempDirectoryName != null && properties.Count > 0)
            {
                // The counter moves forward past names already on disk; example: with the counter
                // at 4 and 5Udt.dat present, the file becomes 6Udt.dat.
                do
                {
                    tempFileId++;
                    fileName = ProjectPaths.TempDirectoryName + @"\" + tempFileId + "Udt.dat";
                }
                while (File.Exists(fileName));
                File.WriteAllText(fileName, JsonHelper.Serialize(properties, false));
            }
        }

        private void SetDescription()
        {
            var description = "";
            switch (args.Action)
            {
                case UndoableAction.Add:
                    description = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "BTN_ADD_LABEL") + " " + GetName(args.Ids.FirstOrDefault());
                    break;
                case UndoableAction.Delete:
                    description = GetRemoveActionDescription();
                    break;
                case UndoableAction.Paste:
                    description = GetPasteActionDescription();
                    break;
            }
            Description = description;
        }

        /// <summary>
        /// Sets the named property by reflection; if the type has no property of that name nothing
        /// changes.
        /// </summary>
        private void SetModelProperty(object value, int id)
        {
            var model = GetVariableType(id);
            if (model != null)
            {
                var property = model.GetType().GetProperty(args.PropertyName);
                // A Dimensions value is first converted by the model from its string form before
                // it is assigned.
                if (property?.Name == "Dimensions")
                {
                    value = model.GetValue(value.ToString());
                }
                property?.SetValue(model, value);
            }
        }

        /// <summary>
        /// Applies the same value to every id, through UpdateProperty for properties in the
        /// property collection and by reflection otherwise, then notifies the view models once.
        /// </summary>
        private void SetProperty(object value)
        {
            foreach (var id in args.Ids)
            {
                if (args.IsUnderPropertyCollection)
                {
                    SetPropertyUnderPropertyCollection(value, id);
                }
                else
                {
                    SetModelProperty(value, id);
                }
            }
            InvokePropertyChanged();
        }

        private void SetPropertyUnderPropertyCollection(object value, int id)
        {
            var model = GetVariableType(id);
            if (model != null)
            {
                UpdateProperty(model, args.PropertyName, value, true);
            }
        }

        /// <summary>
        /// Counterpart of UnSubscribeEvents that runs at the end of Add; the delete and counter
        /// decrement release the name taken when the snapshot was written.
        /// </summary>
        private void SubscribeEvents()
        {
            if (args.Action == UndoableAction.Add || args.Action == UndoableAction.Paste)
            {
                if (args.UdtType == UdtTypes.Array)
                {
                    args.ArrayViewModel?.SubscribeVariableTypeAddition();
                }
                else
                {
                    args.StructureViewModel?.SubscribeVariableTypeAddition();
                }
                File.Delete(fileName);
                tempFileId--;
            }
        }

        /// <summary>
        /// Undo writes back the value recorded before the edit; redo writes the new value.
        /// </summary>
        private void UndoUpdateProperty()
        {
            SetProperty(args.OldValue);
        }

        /// <summary>
        /// Only Add and Paste detach handlers, matching the direct call made in
        /// HandleRedoOfVariableTypeAddition.
        /// </summary>
        private void UnSubscribeEvents()
        {
            if (args.Action == UndoableAction.Add || args.Action == UndoableAction.Paste)
            {
                if (args.UdtType == UdtTypes.Array)
                {
                    args.ArrayViewModel?.UnsubscribeVariableAddition();
                }
                else
                {
                    args.StructureViewModel?.UnsubscribeVariableAddition();
                }
            }
        }
        #endregion
    }
}
