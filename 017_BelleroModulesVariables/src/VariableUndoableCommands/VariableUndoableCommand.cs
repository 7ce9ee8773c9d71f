/*
 * Undo and redo for adding, deleting and changing variables or folders, driven by a
 * VariableUndoableCommandArgs. For removals, the affected folders, top-level variables and their
 * user defined type info are serialized as JSON into a numbered temp file. This happens at
 * construction for a Delete, or when an Add is undone. AddVariables later reads that file back
 * through the variable service and notifies the view models. Renames go through a name lookup, and
 * other property changes go through SetProperty with the old or new value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Constants;
using Bellero.Modules.Variables.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.Variables.VariableUndoableCommands
{
    public partial class VariableUndoableCommand : ExtendedUndoableCommand
    {
        private const string INTERNAL = "Internal";

        /// <summary>
        /// Shared by all instances: raised before each temp file is written and lowered again after
        /// an Add command restores and deletes its file.
        /// </summary>
        private static int tempFileId;
        private VariableUndoableCommandArgs mArgs;

        /// <summary>
        /// Full path of this command's temp file; stays null when no temp directory is set, so
        /// AddVariables then restores nothing.
        /// </summary>
        private string mFileName;
        private readonly IVariableService variableService;

        /// <summary>
        /// Gets the variable undoable command arguments.
        /// </summary>
        /// <value>The variable undoable command arguments.</value>
        public VariableUndoableCommandArgs VariableUndoableCommandArgs
        {
            get { return mArgs; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableUndoableCommand"/> class.
        /// </summary>
        /// <param name="args">The undoable command arguments.</param>
        public VariableUndoableCommand(VariableUndoableCommandArgs args): base(null)
        {
            // If the container is missing, the localized word is null and the description is still
            // built, with an empty gap where the word would be.
            var iocContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            var localizationService = iocContainer?.Resolve<ILocalizationFactory>();

            mArgs = args;
            variableService = args.Service;

            if (mArgs.Action == UndoableAction.Change)
            {
                foreach (var id in mArgs.Ids.Keys)
                {
                    // Example: Ids {1: ["Speed"]}, PropertyName "Name", NewValue "Velocity" gives
                    // "Speed Name <localized text> Velocity". With several keys each pass
                    // overwrites Description, so the last key's first name is kept.
                    Description = mArgs.Ids[id].First() + " " + mArgs.PropertyName + " " + localizationService?.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.ChangedTo) + " " + mArgs.NewValue;
                }
            }

            if (mArgs.Action == UndoableAction.Delete)
            {
                // A delete's data must be captured now, while the variables still exist, so that
                // undo can restore them from the file.
                SaveTempLocation();
            }
        }

        /// <summary>
        /// Gets the json data.
        /// </summary>
        /// <returns>a dictionary containing data for variable/folder in json format.</returns>
        private string GetJsonData()
        {
            var jsonData = new Dictionary<string, object>();
            var variablesList = new List<IDictionary<string, object>>();
            var folderDictionary = new List<IDictionary<string, object>>();
            var variableTypesList = new Dictionary<string, object>();

            // Folder mode saves every top-level variable of each folder plus the folder itself.
            // Otherwise only named variables the service still finds are saved, and the Folders
            // list stays empty.
            if (mArgs.IsFolder)
            {
                foreach (var folderId in mArgs.Ids.Keys)
                {
                    foreach (var variable in mArgs.Service.GetVariablesInFolder(folderId).ToList())
                    {
                        if (variable.Parent == null)
                        {
                            variableTypesList = UpdateVariableTypeInfo(variablesList, variableTypesList, variable);
                        }
                    }

                    var folder = mArgs.Service.FindFolderById(folderId);
                    folderDictionary.Add(folder.GetSaveDictionary());
                }
            }
            else
            {
                foreach (var folderNameListItem in mArgs.Ids)
                {
                    foreach (var variableName in folderNameListItem.Value)
                    {
                        var variable = mArgs.Service.FindByName(variableName);
                        if (variable != null)
                        {
                            variableTypesList = UpdateVariableTypeInfo(variablesList, variableTypesList, variable);
                        }
                    }
                }
            }

            if (variablesList != null)
            {
                jsonData.Add("Folders", folderDictionary);
                jsonData.Add("Variables", variablesList);
                jsonData.Add("VariableTypeList", variableTypesList);

                return JsonHelper.Serialize(jsonData, true);
            }

            return null;
        }

        /// <summary>
        /// Saves the temporary location.
        /// </summary>
        private void SaveTempLocation()
        {
            tempFileId++;
            if (ProjectPaths.TempDirectoryName != null)
            {
                // Example: with the counter at 3 the file is "<temp dir>\3Variable.dat".
                // FileMode.Create truncates any existing file of that name. The stream is opened
                // only to get the full path and is closed before the JSON is written.
                using (var fStream = File.Open(ProjectPaths.TempDirectoryName + "\\" + tempFileId + "Variable.dat", FileMode.Create, FileAccess.ReadWrite))
                {
                    mFileName = fStream.Name;
                }
                File.WriteAllText(mFileName, GetJsonData());
            }
        }

        /// <summary>
        /// Updates variables and variable type info.
        /// </summary>
        /// <param name="variablesList">list of variables to save json data.</param>
        /// <param name="variableTypeList">list of variable typs to save json data.</param>
        /// <param name="variable">variable used for saving info</param>
        /// <returns>dictionary of variables and variable types info.</returns>
        private Dictionary<string, object> UpdateVariableTypeInfo(List<IDictionary<string, object>> variablesList, Dictionary<string, object> variableTypeList, IVariable variable)
        {
            // The type dictionary is passed by ref to the type service, which may replace it, so
            // the possibly new reference is returned and the caller must keep it.
            variablesList.Add(variable.GetSaveDictionary());
            if (variable.UdtType != null)
                mArgs._varTypeService?.GetVariableTypeInfo(ref variableTypeList, mArgs._varTypeService?.GetVariableTypeByName(variable.UdtType.FullName));
            return variableTypeList;
        }

        /// <summary>
        /// Called to redo command after undoing the command.
        /// </summary>
        protected override void ConcreteRedo()
        {
            // Redo repeats the original action. An Add re-adds from the file written when it was
            // undone, a Delete removes again, and a Change applies NewValue.
            switch (mArgs.Action)
            {
                case UndoableAction.Add:
                    AddVariables();
                    break;

                case UndoableAction.Delete:
                    Delete();
                    break;

                case UndoableAction.Change:
                    if (mArgs.PropertyName == nameof(IVariable.Name))
                    {
                        UpdateName(mArgs.OldValue.ToString(), mArgs.NewValue.ToString());
                    }
                    else
                    {
                        SetProperty(mArgs.NewValue);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Called to undo the commands.
        /// </summary>
        protected override void ConcreteUndo()
        {
            // Undo applies the inverse, and a rename swaps the arguments so the lookup uses the
            // name the variable currently has.
            switch (mArgs.Action)
            {
                case UndoableAction.Add:
                    Delete();
                    break;

                case UndoableAction.Delete:
                    AddVariables();
                    break;

                case UndoableAction.Change:
                    if (mArgs.PropertyName == nameof(IVariable.Name))
                    {
                        UpdateName(mArgs.NewValue.ToString(), mArgs.OldValue.ToString());
                    }
                    else
                    {
                        SetProperty(mArgs.OldValue);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Adds the variables.
        /// </summary>
        private void AddVariables()
        {
            IEnumerable<IVariable> variable = new List<IVariable>();
            List<int> folderIds = new List<int>();
            List<IVariableFolder> folderList = new List<IVariableFolder>();
            // With no temp file, for instance when no temp directory was set, nothing is restored
            // and no event is raised.
            if (File.Exists(mFileName))
            {
                if (!File.Exists(mFileName))
                {
                    return;
                }
                var data = File.ReadAllText(mFileName);
                if (mArgs.IsFolder)
                {
                    //It needs variableDictionary for new variable data. 
                    //Because of folder undo/redo, data has no variable folder data. 
                    List<string> variableDictionary = new List<string>();
                    // The service rebuilds folders from the JSON and returns their ids, which are
                    // mapped back to folder objects for the added-folders event. The variable list
                    // stays empty on this path.
                    folderIds = variableService.JsonDeserializeFolders(data, ref variableDictionary);
                    folderIds?.ForEach(x => { folderList.Add(mArgs.Service.FindFolderById(x)); });

                    mArgs.Service.RaiseEventForAddedFolders(folderList);
                }
                else
                {
                    variable = variableService.JsonDeserializeVariables(data);
                }
                // Symbol commands skip the view model and raise the service's added-variables
                // event instead; either way the variables are marked as previously removed.
                if (!mArgs.IsSymbol)
                {
                    mArgs.VariableViewModel?.OnVariableAdded(new RefreshVariablesEvent(variable, AddedVariableType.PreviouslyRemovedVariables) { IsFromFolder = mArgs.IsFolder });
                }
                else
                {
                    variableService.RaiseEventForAddedVariables(variable, AddedVariableType.PreviouslyRemovedVariables);
                }
                mArgs.VariableUniverseItemViewModel?.PrepareUniverseData("");

                // An Add's file is needed only between one undo and the next redo, so it is
                // deleted and the counter lowered. A Delete keeps its file, because every later
                // undo reads it again.
                if (mArgs.Action == UndoableAction.Add)
                {
                    File.Delete(mFileName);
                    tempFileId--;
                }
            }
        }

        /// <summary>
        /// Deletes the variables.
        /// </summary>
        private void Delete()
        {
            // Undoing an Add is the only point where its data is written, so it is saved before
            // removal for the next redo to read.
            if (mArgs.Action == UndoableAction.Add)
            {
                SaveTempLocation();
            }

            if (mArgs.IsFolder)
            {
                mArgs.Service.RemoveFolders(mArgs.Ids.Keys);
            }
            else
            {
                foreach (var folderNameListItem in mArgs.Ids)
                {
                    mArgs.Service.Remove(folderNameListItem.Value);
                    mArgs.VariableViewModel?.SetObjectViewModel(null);
                }
            }
            mArgs.VariableUniverseItemViewModel?.PrepareUniverseData("");
        }

        /// <summary>
        /// Gets the variable item.
        /// </summary>
        /// <returns>a variable item if any match found.</returns>
        private VariableItemViewModel GetVariableItem()
        {
            // Folder id and full name are checked separately against all keys and all names, so a
            // folder and a name listed under different keys still match. If no top-level item
            // matches, direct children are searched; the result is null when neither level
            // matches.
            var variableItem = mArgs.VariableViewModel.Variables.FirstOrDefault(x => mArgs.Ids.Keys.Contains(x.FolderId) && mArgs.Ids.Values.SelectMany(y => y).Contains(x.FullName));
            if (variableItem == null)
            {
                variableItem = mArgs.VariableViewModel.Variables.SelectMany(x => x.Children).FirstOrDefault(y => mArgs.Ids.Keys.Contains(y.FolderId) && mArgs.Ids.Values.SelectMany(z => z).Contains(y.FullName));
            }
            return variableItem;
        }

        /// <summary>
        /// Updates the name of the variable.
        /// </summary>
        /// <param name="currentName">prev name</param>
        /// <param name="newName">new name to be set</param>
        private void UpdateName(string currentName, string newName)
        {
            // The lookup is limited to FolderId, and only top-level variables are renamed; a
            // missing or nested variable is left unchanged without error.
            var variable = mArgs.Service.FindByName(currentName, folderId: mArgs.FolderId);
            if (variable != null && variable.Parent == null)
            {
                variable.Name = newName;
            }
        }
    }
}
