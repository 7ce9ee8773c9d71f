namespace Bellero.DomainLayer.Services.Variable
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Diagnostics.CodeAnalysis;
   using System.Globalization;
   using System.IO;
   using System.Linq;
   using System.Text.RegularExpressions;
   using System.Windows;
   using System.Xml.Linq;
   using Bellero.DomainLayer.Helpers;
   using Bellero.DomainLayer.Helpers.Extensions;
   using Bellero.DomainLayer.Interface;
   using Bellero.DomainLayer.Interface.EventHandlers;
   using Bellero.DomainLayer.Interface.Helpers;
   using Bellero.DomainLayer.Interface.Models;
   using Bellero.DomainLayer.Interface.Models.Binding;
   using Bellero.DomainLayer.Interface.Models.Device;
   using Bellero.DomainLayer.Interface.Models.Language;
   using Bellero.DomainLayer.Interface.Models.Recipe;
   using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
   using Bellero.DomainLayer.Interface.Models.Validations;
   using Bellero.DomainLayer.Interface.Models.Variable;
   using Bellero.DomainLayer.Interface.Services.Alarm;
   using Bellero.DomainLayer.Interface.Services.DataLogging;
   using Bellero.DomainLayer.Interface.Services.Device;
   using Bellero.DomainLayer.Interface.Services.SymbolLink;
   using Bellero.DomainLayer.Interface.Services.Variable;
   using Bellero.DomainLayer.Interfaces;
   using Bellero.DomainLayer.Interfaces.Variable;
   using Bellero.DomainLayer.Interfaces.Variable.ImportExport;
   using Bellero.DomainLayer.Services.Alarm;
   using Bellero.DomainLayer.Services.DataLogging;
   using Bellero.SharedInterfaces.Interfaces;
   using Bellero.Utilities;

   /// <summary>
   /// Represents the variable service.
   /// </summary>
   internal partial class VariableService : CoreServiceBase, IProjectChangeHandlers, IVariableServiceInternal
   {
      /// <summary>
      /// Gets the device properties to be added.
      /// </summary>
      /// <param name="equipment">The device instance.</param>
      /// <param name="variable">The variable.</param>
      /// <param name="driver">The driver</param>
      /// <param name="propertiesToBeAdded">The properties to be added.</param>
      /// <param name="condtionProperties">The condtion properties.</param>
      /// <returns>The variable type that has been changed.</returns>
      public VariableTypes GetDevicePropertiesToBeAdded(IEquipment equipment, IVariable variable, IDriver driver,
         out IProperty propertiesToBeAdded, out IDictionary<string, string> condtionProperties)
      {
         var variableType = this.GetFirstVariableType(variable);
         propertiesToBeAdded = this.DriverService.GetDeviceAddress(driver.ID, equipment.ID, variableType, out condtionProperties);
         return variableType;
      }

      /// <summary>
      /// Gets the type of the first variable.
      /// </summary>
      /// <param name="variable">The variable.</param>
      /// <returns>The type of the first variable.</returns>
      public VariableTypes GetFirstVariableType(IVariable variable)
      {
         // Children are consulted only when the flattened tree has at least one entry. Otherwise
         // the variable's own type is used.
         if (variable.Children != null && VariableHelper.FlattenChildren(variable).FirstOrDefault() != null)
         {
            var variableType = this.GetAllVisibleChildren(variable);
            var firstVisibleChild = variableType.FirstOrDefault();

            return firstVisibleChild != null ? firstVisibleChild.VariableType : variable.VariableType;
         }

         return variable.VariableType;
      }

      /// <summary>
      /// Gets the first visible children.
      /// </summary>
      /// <param name="variable">The variable.</param>
      /// <returns>The expected variable.</returns>
      public IVariable GetFirstVisibleChildren(IVariable variable)
      {
         if (variable.Children != null)
         {
            // Picks the first descendant that has a type or is not a parent. Falls back to the
            // variable itself.
            return VariableHelper.FlattenChildren(variable)?.FirstOrDefault(v => v.VariableType != VariableTypes.NONE || !v.IsParent) ?? variable;
         }

         return variable;
      }

      /// <summary>
      /// Gets the folder count.
      /// </summary>
      /// <returns>The folder count.</returns>
      public int GetFolderCount()
      {
         // Counts only top-level folders, where a ParentId of zero or below means the folder has
         // no parent.
         return this._dbConnector.Folders.Count(f => f.ParentId <= 0);
      }

      /// <summary>
      /// Gets the folders as variable and folders with no parent.
      /// </summary>
      /// <returns>The list of folders.</returns>
      public List<IVariable> GetFolderNamesAsVariable()
      {
         var controlFields = new List<IVariable>();
         var variableFolders = this._dbConnector.Folders;

         if (variableFolders != null)
         {
            // Iterate folders with no children containing symbol folder nodes
            foreach (IVariableFolder variableFolder in variableFolders.Where(a =>
               a.IsSymbolFolder && a.ParentId != 0 && !variableFolders.Any(b => b.ParentId == a.ID)))
            {
               IVariable newItem = this.variableFactory.CreateVariable(variableFolder.ID);
               SetVariableSize(newItem);
               newItem.FolderId = variableFolder.ID;
               controlFields.Add(newItem);
            }

            // Folders with no parent
            foreach (IVariableFolder variableFolder in variableFolders.Where(x => x.IsSymbolFolder && x.ParentId == 0))
            {
               IVariable newItem = this.variableFactory.CreateVariable(variableFolder.ID);
               SetVariableSize(newItem);
               newItem.FolderId = variableFolder.ID;
               controlFields.Add(newItem);
            }
         }

         return controlFields;
      }

      /// <summary>
      /// Gets the last child nodes.
      /// </summary>
      /// <param name="variable">The variable.</param>
      /// <returns>the variable list of last child nodes</returns>
      public IEnumerable<IVariable> GetLastChildNodes(IVariable variable)
      {
         return VariableHelper.Flatten(variable);
      }

      /// <summary>
      /// Gets the maximum variable count.
      /// </summary>
      /// <returns>The maximum variable count.</returns>
      public int GetMaximumVariableCount()
      {
         return this.maxVariableCount;
      }

      /// <summary>
      /// Gets the next available variable name by considering Argument's template name and a collection included in existing variable names.
      /// </summary>
      /// <param name="templateName">Name of the template.</param>
      /// <param name="type">The  CopyModelType.</param>
      /// <param name="existingCollection">The existing collection include collection of existing variable names.</param>
      /// <param name="parentId">The parent id.</param>
      /// <returns>
      /// DuplicateVariableKeyValuePair Instance.
      /// </returns>
      public DuplicateVariableKeyValuePair GetNextAvailableVariableName(string templateName, CopyModelType type, ICollection<string> existingCollection,
         int? parentId = null)
      {
         string parentfolder = null;
         // A null or zero parent id means no folder prefix, so the full name equals the bare name.
         // With parent folder "Motors" and name "Speed_1", the full name becomes "Motors.Speed_1".
         if (parentId != null && parentId != 0)
         {
            int parentFolderId = parentId.HasValue ? parentId.Value : 0;
            parentfolder = FindFolderById(parentFolderId).Name;
         }

         string variableName = NamingServiceHelper.GetNextAvailableDuplicateName(this, templateName, int.MaxValue, type, existingCollection, parentId);

         var fullname = variableName;
         if (!string.IsNullOrEmpty(parentfolder))
         {
            fullname = parentfolder + "." + variableName;
         }

         return new DuplicateVariableKeyValuePair { VariableFullName = fullname, VariableName = variableName };
      }

      /// <summary>
      /// Gets the next sequence of item.
      /// </summary>
      /// <param name="count">The count.</param>
      /// <param name="startIndex">Start index.</param>
      /// <param name="endIndex">End index.</param>
      /// <returns>returns id</returns>
      public int GetNextSequenceOfItem(int count, int startIndex, int endIndex)
      {
         // All-zero bounds with a count of one are answered with EmptyId without probing any ids.
         if (startIndex == 0 && endIndex == 0 && count == 1)
         {
            return this.EmptyId;
         }

         // The result is the first id of a run of count consecutive unused ids, searched from
         // startIndex. For example, with startIndex 5, count 3 and only id 6 in use: 5 is free, 6
         // is taken so the run restarts at 7, then 7, 8 and 9 are free and 7 is returned.
         int presentIndex = startIndex;

         int candidateId = presentIndex;
         int contiguousIndexCountTempVar = 0;
         while (contiguousIndexCountTempVar < count)
         {
            // An id in use resets the run to start just after it, so the ids counted so far are
            // discarded.
            if (ContainsId(candidateId++))
            {
               presentIndex = candidateId;
               candidateId = presentIndex;
               contiguousIndexCountTempVar = 0;
            }
            else
            {
               contiguousIndexCountTempVar++;
            }

            // When the id just checked lies past endIndex, the run cannot fit in the range and the
            // result is -1.
            if (candidateId - 1 > endIndex)
            {
               presentIndex = -1;
               break;
            }
         }

         return presentIndex;
      }

      /// <summary>
      /// Gets the suggested name.
      /// </summary>
      /// <param name="suggestedName">Name of the suggested.</param>
      /// <param name="copyModelType">Type of the copy model.</param>
      /// <returns>Suggested name for model changed</returns>
      public string GetSuggestedName(string suggestedName, CopyModelType copyModelType)
      {
         return string.Empty;
      }

      /// <summary>
      /// Gets the Exists/DoesNotExists the variable instance for the given name.
      /// </summary>
      /// <param name="variableName">Name of the variable.</param>
      /// <returns>The variable instance</returns>
      public IVariable GetVariableByName(string variableName)
      {
         return this.FindByName(variableName);
      }

      /// <summary>
      /// Gets the variable based on Name or regular expression
      /// </summary>
      /// <param name="regExpression">regular expression used to search for an existing variable</param>
      /// <returns>Variable</returns>
      public IVariable GetVariableByRegularExpression(string regExpression)
      {
         var existingVariables = this.Variables;

         if (null == existingVariables)
         {
            return null;
         }

         // Returns the first variable, in collection order, whose full name matches. An invalid
         // pattern makes Regex throw.
         return existingVariables.FirstOrDefault(variable => Regex.IsMatch(variable.FullName, regExpression));
      }

      /// <summary>
      /// Gets the variable count by type.
      /// </summary>
      /// <param name="typeName">Name of the type.</param>
      /// <returns>The variable count by type</returns>
      public int GetVariableCountByType(string typeName)
      {
         // TryGetValue leaves 0 for an unknown type name.
         this.variableTypeRef.TryGetValue(typeName, out int result);
         return result;
      }

      /// <summary>
      /// Gets the variables in folder.
      /// </summary>
      /// <param name="folderId">The folder id.</param>
      /// <returns>list of variable objects</returns>
      public IEnumerable<IVariable> GetVariablesInFolder(int folderId)
      {
         var variables = this.Variables;

         if (null == variables)
         {
            return null;
         }

         // The filter is lazy, and null is returned instead of an empty sequence when no variables
         // are loaded.
         return variables.Where(x => x.FolderId == folderId);
      }

      /// <summary>
      /// Gets the variable source.
      /// </summary>
      /// <param name="variable">The variable.</param>
      /// <returns>The variable source</returns>
      public string GetVariableSource(IVariable variable)
      {
         // Throws when the variable has no "Source" property.
         var source = variable.Properties?.FirstOrDefault(x => x.Name == "Source");

         if (null == source)
         {
            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Source is not found for variable {0}", variable.Name));
         }

         return this.GetVariableSource(source.Value);
      }

      /// <summary>
      /// Gets the variable source.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The variable source</returns>
      public string GetVariableSource(IPropertyValue value)
      {
         // Anything that is not a binding with a source, or whose saved dictionary has no "Name"
         // entry, is reported as INTERNAL.
         if (value is IBinding binding && binding.Source != null)
         {
            var saveValue = (IDictionarySerializer)binding.Source;
            var dic = saveValue.GetSaveDictionary();

            if (dic.ContainsKey("Name"))
            {
               return dic["Name"].ToString();
            }
         }

         return INTERNAL;
      }

      /// <summary>
      /// Gets the variable to be updated.
      /// </summary>
      /// <param name="newVariableName">New name of the variable.</param>
      /// <param name="sourceVariableName">Name of the source variable.</param>
      /// <param name="sourceParentName">Name of the source parent.</param>
      /// <returns>The variable to be updated</returns>
      public IVariable GetVariableToBeUpdated(string newVariableName, string sourceVariableName, string sourceParentName)
      {
         // The new name keeps whatever follows the source parent's name in the source name. For
         // example, source "Tank1.Level", parent "Tank1" and new name "Tank2" look up
         // "Tank2.Level". The source name must start with the parent name, and Substring throws if
         // the parent name is longer than the source name.
         var suffix = sourceVariableName.Substring(sourceParentName.Length);
         var variableName = newVariableName + suffix;
         return this.FindByName(variableName);
      }

      /// <summary>
      /// Gets the variable types of variable.
      /// </summary>
      /// <param name="variable">The variable.</param>
      /// <param name="variableTypes">The variable types.</param>
      /// <param name="addressBytes">The address bytes.</param>
      /// <param name="firstVariableType">First type of the variable.</param>
      public void GetVariableTypesOfVariable(IVariable variable, out VariableTypes[] variableTypes, out uint[] addressBytes,
         out VariableTypes firstVariableType)
      {
         // The two arrays are index-aligned: entry i of each describes the same visible child.
         var childrens = this.GetAllVisibleChildren(variable).ToList();
         variableTypes = new VariableTypes[childrens.Count()];
         addressBytes = new uint[childrens.Count()];

         for (int i = 0; i < childrens.Count(); i++)
         {
            variableTypes[i] = childrens[i].VariableType;
            addressBytes[i] = (uint)childrens[i].Size;
         }

         firstVariableType = this.GetFirstVariableType(variable);
      }

      /// <summary>
      /// Imports the variable.
      /// </summary>
      /// <param name="fileName">Name of the file.</param>
      /// <param name="separator">The separator.</param>
      /// <param name="isReplace">if set to <c>true</c> [is replace].</param>
      public void ImportVariable(string fileName, string separator, bool isReplace)
      {
         EventPublisher.Publish(new VariableImportBegin());
         bool isSuccess = false;
         try
         {
            isSuccess = this.importExport.Import(fileName, separator, isReplace);
         }
         catch (UnauthorizedAccessException)
         {
            isSuccess = true;
            this.CreateFeedbackInformation(RecipeConstants.Message_Invalid_Path);
         }
         catch (IOException)
         {
            isSuccess = true;
            this.CreateFeedbackInformation(RecipeConstants.Message_File_IOError);
         }
         catch (ArgumentException)
         {
            isSuccess = true;
            this.CreateFeedbackInformation(RecipeConstants.Message_Invalid_Path);
         }

         if (!isSuccess)
         {
            this.CreateFeedbackInformation(RecipeConstants.Message_UnSuccess_Import);
         }

         // The completion event and the dictionary reload run after a failed import too, so
         // listeners and the lookups match whatever reached the store.
         EventPublisher.Publish(new VariableImportComplete());
         this.LoadVariablesIntoDictionaries();
         this.ValidateProperty("VariableCount", this.GetVariablesFromFolder().Count());
      }

      /// <summary>
      /// Imports the variables.
      /// </summary>
      /// <param name="importRows">The import rows.</param>
      /// <param name="separator">The separator.</param>
      /// <param name="isReplace">if set to <c>true</c> [is replace].</param>
      public void ImportVariables(IList<string> importRows, string separator, bool isReplace)
      {
         EventPublisher.Publish(new VariableImportBegin());
         // There is no catch here, unlike the file overload. An exception from Import skips the
         // completion event and the reload.
         bool isSuccess = this.importExport.Import(importRows, separator, isReplace);
         EventPublisher.Publish(new VariableImportComplete());
         this.LoadVariablesIntoDictionaries();
         this.ValidateProperty("VariableCount", this.GetVariablesFromFolder().Count());

         if (!isSuccess)
         {
            this.CreateFeedbackInformation("ERROR_MESSAGE_UNSUCCESS_IMPORT");
         }
      }

      /// <summary>
      /// Determines whether the specified item is contain in file(out).
      /// </summary>
      /// <param name="variableFeedbackItem">The item.</param>
      /// <returns><c>true</c> if the specified item contain in file else <c>false</c></returns>
      public bool IsInvalidError(VariableFeedbackItem variableFeedbackItem)
      {
         bool invalid = false;
         IVariable expected = this.FindById(variableFeedbackItem.VariableID);

         bool hasFolderID = variableFeedbackItem.FolderID != 0;
         // A feedback item that points at a folder but no longer at a variable is invalid. Its
         // error is removed when the folder is gone or is a symbol folder.
         if (hasFolderID && expected == null)
         {
            invalid = true;
            IVariableFolder folder = this.FindFolderById(variableFeedbackItem.FolderID);

            if (folder == null || folder.IsSymbolFolder)
            {
               return this.RemoveError(variableFeedbackItem);
            }
         }

         // Without a folder id, the error is removed only when the variable no longer exists.
         return expected == null && !invalid && this.RemoveError(variableFeedbackItem);
      }

      /// <summary>
      /// Determines whether [is OPC enabled].
      /// </summary>
      /// <returns>
      ///   <c>true</c> if [is OPC enabled]; otherwise, <c>false</c>.
      /// </returns>
      public bool IsOPCEnabled()
      {
         // With no target service the value passed is null, and Convert.ToBoolean yields false.
         return Convert.ToBoolean(this._targetService?.Target.Properties["OPCSettings;EnableOPCSetting"], CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Determines whether [is symbol variable] [the specified variable].
      /// </summary>
      /// <param name="variable">The variable.</param>
      /// <returns>The flag indicating whether the variable is a symbol variable.</returns>
      public bool IsSymbolVariable(IVariable variable)
      {
         var isSymbolFolder = false;
         var folder = this.FindFolderById(variable.FolderId);
         if (folder != null)
         {
            isSymbolFolder = folder.IsSymbolFolder;
         }

         return isSymbolFolder;
      }

      /// <summary>
      /// Determines whether [is variable type exist] [the specified type].
      /// </summary>
      /// <param name="type">The type.</param>
      /// <returns>The flag indicating whether the variable type exists.</returns>
      public bool IsVariableTypeExist(string type)
      {
         // FirstOrDefault over key/value pairs yields a default pair with a null key when nothing
         // matches, and that counts as not existing.
         var typeName = this.variableTypeService.GetAllVariableTypes()?.FirstOrDefault(x => x.Key == type).Key;
         return !string.IsNullOrWhiteSpace(typeName);
      }

      /// <summary>
      /// Jsons the deserialize folders.
      /// </summary>
      /// <param name="data">The data.</param>
      /// <param name="unPastedVariables">The un pasted variables.</param>
      /// <param name="isPaste">if set to <c>true</c> [is paste].</param>
      /// <returns>The id of the files</returns>
      public List<int> JsonDeserializeFolders(string data, ref List<string> unPastedVariables, bool isPaste = false)
      {
         var controlFields = new List<IVariableFolder>();
         List<int> addedFolderIds = this.PasteFolderVariables(data, ref controlFields, ref unPastedVariables, isPaste);
         this.RaiseEventForAddedFolders(controlFields);
         return addedFolderIds;
      }

      /// <summary>
      /// Jsons the deserialize variables.
      /// </summary>
      /// <param name="data">The data.</param>
      /// <param name="folderId">The folder id.</param>
      /// <returns>Deserialized Variables</returns>
      public IEnumerable<IVariable> JsonDeserializeVariables(string data, int folderId = 0)
      {
         var unPastedVariables = new List<string>();
         return this.CreateVariableFrom(data, folderId, false, ref unPastedVariables);
      }

      /// <summary>
      /// Loads the specified path.
      /// </summary>
      /// <param name="path_">The path_.</param>
      /// <returns>Loads the variables from the databse at 'path_' location</returns>
      public IEnumerable<IVariable> Load(string path_)
      {
         return this._dbConnector.Load(path_);
      }

      /// <summary>
      /// Loads the symbol TIA ag link file.
      /// </summary>
      /// <param name="path">The path.</param>
      /// <param name="symbolFolders">The symbol folders.</param>
      public void LoadSymbolTiaAgLinkFile(string path, ObservableCollection<IVariableFolder> symbolFolders)
      {
         foreach (var symbolFolder in symbolFolders)
         {
            IEquipment siemensEquipment = this.DriverService.GetEquipmentBasedOnName(symbolFolder.Name);

            if (siemensEquipment?.InternalName == "SiemensTIAEquipment")
            {
               // An explicit external file name wins. Otherwise the file is named after the
               // equipment with the ".AGLink" extension.
               string fileName = !string.IsNullOrEmpty(siemensEquipment.ChecksumValues.SL_ExternalFileName) ?
                  siemensEquipment.ChecksumValues.SL_ExternalFileName : siemensEquipment.Name + ".AGLink";
               string filePath = path + @"\" + fileName;
               // Only files that exist on disk are registered for the equipment.
               if (FileHelper.FileExists(filePath))
               {
                  this.SymbolLinkService.SymbolEquipmentFilePathList.Add(siemensEquipment, filePath);
               }
            }
         }
      }

      /// <summary>
      /// Handler for when the Project is closing.
      /// </summary>
      public override void OnClosingProject()
      {
         // Elements are cleared and the symbol file links are dropped before the base close
         // handling runs.
         this.ClearElements();
         this.SymbolLinkService.SymbolEquipmentFilePathList.Clear();
         base.OnClosingProject();
      }

      /// <summary>
      /// Handler for when the Project is creating.
      /// </summary>
      /// <param name="path">The path.</param>
      public override void OnProjectCreating(string path)
      {
         // The type counts start empty for every project. GetVariableCountByType answers 0 until
         // they are filled.
         this.variableTypeRef = new Dictionary<string, int>();
         this._dbConnector.Create(path);
         this._dbConnector.LoadFolderData(path);
         // Folders are loaded before variables, and both are loaded before the symbol folders. The
         // current folder count is passed to LoadSymbolFolderData.
         this._dbConnector.Load(path);

         var clonedFolders = new ObservableCollection<IVariableFolder>(this._dbConnector
            .LoadSymbolFolderData(path, this._dbConnector.Folders.Count()));

         this._dbConnector.LoadSymbol(clonedFolders);
         // AGLink files can only be matched once the symbol folders exist, because the equipment
         // is found by the folder name.
         this.LoadSymbolTiaAgLinkFile(path, clonedFolders);

         foreach (var variable in this.Variables)
         {
            this.GetBindResource(variable);
         }

         // WeakEvents should be registered here after the DbConnector has loaded its variable items from the database.
         foreach (var item in this._dbConnector.Folders)
         {
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(
               item, PropertyChangedCancelEvent, this.OnVariableFolderCancelPropertyChanged);
         }

         // The alarm and logging services are resolved again for each project, and the alarm
         // service is told about the variables only after they have loaded.
         this.alarmService = DomainServiceLocator.Default.Resolve<IAlarmService>() as AlarmService;
         this.loggingService = DomainServiceLocator.Default.Resolve<ILoggingService>();
         this.alarmService?.OnVariablesLoaded(path, this.Variables);

         // VariablesLoaded is published last, after bindings, handlers and alarms have been set
         // up.
         EventPublisher.Publish(new VariablesLoaded(path));
         base.OnProjectCreating(path);
      }

      /// <summary>
      /// Handler for when the project is rebuilding.
      /// </summary>
      public override void OnRebuildingAllProject()
      {
         // A rebuild forces a save instead of using the regular save path.
         this.ForceSave();
      }

      /// <summary>
      /// Handler for when the project is savingdata.
      /// </summary>
      public override void OnSavingProject()
      {
         this.Save();
         base.OnSavingProject();
      }

      /// <summary>
      /// Pastes the specified data.
      /// </summary>
      /// <param name="data">The data.</param>
      /// <param name="folderId">The folder id.</param>
      /// <param name="unPastedVariables">The un pasted variables.</param>
      /// <returns>The collection of variables.</returns>
      public IEnumerable<IVariable> Paste(string data, int folderId, ref List<string> unPastedVariables)
      {
         // Each pasted variable's flattened tree is synchronized before listeners are told about
         // the additions.
         var controlFields = this.CreateVariableFrom(data, folderId, true, ref unPastedVariables, true);
         controlFields.ForEach(x => VariableHelper.Flatten(x).Synchronize());
         this.RaiseEventForAddedVariables(controlFields, AddedVariableType.DuplicateVariable);
         return controlFields;
      }

      /// <summary>
      /// Pastes the specified parameter object.
      /// </summary>
      /// <param name="parameterObject">The parameter object.</param>
      /// <returns>
      /// returns Id instace of pasted items.
      /// </returns>
      public IEnumerable<int> Paste(VariableFolderPasteParameter parameterObject)
      {
         IEnumerable<int> result = null;

         // Only folder copies are handled. Any other copy type returns null.
         if (parameterObject.CopyModelType == CopyModelType.VariableFolder)
         {
            var controlFields = this.PasteFolderVariables(parameterObject.CopiedVariableFolders);
            this.RaiseEventForAddedFolders(controlFields);
            result = controlFields.Select(x => x.ID);
         }

         return result;
      }

      /// <summary>
      /// Pastes the specified data.
      /// </summary>
      /// <param name="data">The data.</param>
      /// <param name="variableFolder">The variable folder.</param>
      /// <param name="unPastedVariables">The un pasted variables.</param>
      /// <returns>The copied variables.</returns>
      public List<int> Paste(string data, CopyModelType variableFolder, ref List<string> unPastedVariables)
      {
         return this.JsonDeserializeFolders(data, ref unPastedVariables, true);
      }

      /// <summary>
      /// Raises the event for added folders.
      /// </summary>
      /// <param name="pastedFolders">The pasted folders.</param>
      public void RaiseEventForAddedFolders(IEnumerable<IVariableFolder> pastedFolders)
      {
         // An empty sequence publishes nothing and leaves IsModified unchanged.
         if (pastedFolders.Any())
         {
            EventPublisher.Publish(new VariableFolderAddedEvent(pastedFolders));
            EventPublisher.Publish(new VariableFolderChangedArgs());
            this.IsModified = true;
         }
      }

      /// <summary>
      /// Raises an event for added variables.
      /// </summary>
      /// <param name="addedVariables">The added variables.</param>
      /// <param name="addedVariableType">Type of the added variable.</param>
      public void RaiseEventForAddedVariables(IEnumerable<IVariable> addedVariables, AddedVariableType addedVariableType)
      {
         // An empty sequence publishes nothing and leaves IsModified unchanged.
         if (addedVariables.Any())
         {
            EventPublisher.Publish(new VariableAddedEvent(addedVariables, addedVariableType));
            EventPublisher.Publish(new RefreshVariablesEvent(addedVariables, addedVariableType));
            this.IsModified = true;
         }
      }

      /// <summary>
      /// Raises an event for removing variable folder.
      /// </summary>
      /// <param name="folderIds">The variable folder ids.</param>
      public void RaiseEventForVariableFolderRemoved(IEnumerable<int> folderIds)
      {
         EventPublisher.Publish(new VariableFolderRemovedEvent(folderIds));
         EventPublisher.Publish(new VariableFolderChangedArgs());
      }


      /// <summary>
      /// Raises an event for removing variables.
      /// </summary>
      /// <param name="ids">The variable ids.</param>
      public void RaiseEventForVariableRemoved(IEnumerable<int> ids)
      {
         EventPublisher.Publish(new VariableRemovedEvent(ids));
      }

      /// <summary>
      /// Removes the specified variable names.
      /// </summary>
      /// <param name="names">The variable names.</param>
      public void Remove(IEnumerable<string> names)
      {
         // Names that resolve to no variable are dropped without error.
         this.Remove(names.Select(x => this.FindByName(x)).Where(x => x != null));
      }

      /// <summary>
      /// Removes the specified variable names based on folder id.
      /// </summary>
      /// <param name="names">The variable names.</param>
      /// <param name="folderId">Id of the folder.</param>
      public void Remove(IEnumerable<string> names, int folderId)
      {
         this.Remove(names.Select(x => this.FindByName(x, folderId)).Where(x => x != null));
      }

      /// <summary>
      /// Removes the specified variable ids.
      /// </summary>
      /// <param name="ids">The variable ids.</param>
      public void Remove(IEnumerable<int> ids)
      {
         this.Remove(ids.Select(this.FindById).Where(x => x != null));
      }

      /// <summary>
      /// Removes the child elements.
      /// </summary>
      /// <param name="element">The element.</param>
      /// <param name="ids">The ids.</param>
      public void RemoveChildElement(IVariable element, IEnumerable<int> ids)
      {
         if (element == null)
         {
            throw new ArgumentNullException();
         }

         // Removes array elements one at a time in the order the ids are given.
         foreach (var i in ids)
         {
            element.RemoveArrayElement(i);
         }
      }

      /// <summary>
      /// Removes the variable items.
      /// </summary>
      /// <param name="element">The element.</param>
      public void RemoveElement(IVariable element)
      {
         if (element == null)
         {
            throw new ArgumentNullException();
         }

         this._dbConnector.RemoveElement(element);
         // The variable-count rule is checked again after each removal.
         this.ValidateProperty("VariableCount", this.GetVariablesFromFolder().Count());
      }
   }
}
