/*
 * Builds variables and folders from deserialized JSON dictionaries, maps validation feedback back
 * to models, and assembles binding dictionaries for alarm, recipe, target and variable sources.
 * Data enters through CreateVariableFrom or CreateFolderVariablesFromData and reaches
 * CreateVariableFromData, which walks the "Variables" list. For each entry, CreateNewVariable
 * picks the target folder and checks the type, and CreateVariable gives it a unique name and
 * builds its child tree through CreateChildVariables. GenerateId and Synchronize then run on each
 * created variable. The code shares the _dbConnector folder store, the Variables collection and
 * the device-address cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Variable
{
  internal partial class VariableService : CoreServiceBase, IProjectChangeHandlers, IVariableServiceInternal
  {
    /// <summary>
    /// Resolves feedback to the model it describes. A nonzero VariableID yields the variable only
    /// if it still sits in the feedback's folder, and a zero VariableID means the feedback concerns
    /// a folder. Feedback that is not a VariableFeedbackItem, or any failed lookup, returns null.
    /// </summary>
    internal override IValidate GetErrorModel(IFeedbackItem feedbackItem)
    {
      var variableFeedback = feedbackItem as VariableFeedbackItem;
      IValidate model = null;
      if (variableFeedback != null)
      {
        if (variableFeedback.VariableID != 0)
        {
          var variable = FindById(variableFeedback.VariableID);
          // The folder comparison stops a variable that now lives in a different folder from being
          // matched to this feedback.
          if (variable != null && variable.FolderId == variableFeedback.FolderID)
            model = variable as IValidate;
        }
        else
          model = FindFolderById(variableFeedback.FolderID) as IValidate;
      }

      return model;
    }

    /// <summary>
    /// GetStringHelper fills the set, starting at dimension 0 with an empty prefix. Because the set
    /// is a HashSet, a string produced more than once is kept only once.
    /// </summary>
    internal HashSet<string> GetStringIndexs(IEnumerable<IDimension> arrayDimensions)
    {
      HashSet<string> stringIndexs = new HashSet<string>();
      GetStringHelper(stringIndexs, 0, "", arrayDimensions);
      return stringIndexs;
    }

    protected override IFeedbackItem CreateFeedbackItem(ErrorIdentifier error, string propertyName, params object[] parameter)
    {
      // Both ids are 0, so GetErrorModel treats such an item as folder feedback and looks up
      // folder 0. The extra parameters are not passed on.
      return new VariableFeedbackItem(error, 0, 0, propertyName);
    }

    protected override void Dispose(bool disposing)
    {
      // The connector is disposed before the base class. The null-conditional covers a connector
      // that was never created.
      _dbConnector?.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Returns the root only when the JSON is an object dictionary. An array, a scalar or a null
    /// root gives null, and CreateVariableFrom tests for that.
    /// </summary>
    private static Dictionary<string, object> DeserializeData(string data)
    {
      var deserializedData = JsonHelper.Deserialize(data) as Dictionary<string, object>;
      if (deserializedData != null)
      {
        return deserializedData;
      }
      return null;
    }

    /// <summary>
    /// Only TIME (10) and DATE_AND_TIME (5) get a fixed size. Every other type keeps the Size it
    /// already has.
    /// </summary>
    private static void SetVariableSize(IVariable variable)
    {
      switch (variable.VariableType)
      {
        case VariableTypes.TIME:
          variable.Size = 10;
          break;
        case VariableTypes.DATE_AND_TIME:
          variable.Size = 5;
          break;
      }
    }

    /// <summary>
    /// Revalidates every variable whose EquipmentId is in ids. Variables that do not implement
    /// IVariableInternal are passed over. The Where query is deferred, so Any and foreach each run
    /// the filter again.
    /// </summary>
    private void AddDeletedSourceFromVariables(IEnumerable<int> ids)
    {
      var variables = Variables.Where(x => ids.Contains(x.EquipmentId));
      if (variables.Any())
      {
        foreach (var variable in variables)
        {
          (variable as IVariableInternal)?.RevalidateProperties();
        }
      }
    }

    /// <summary>
    /// Gives the variable the id and then walks its children depth-first, adding 1 before each
    /// child. Because id is passed by ref, the caller ends up with the last id used. Example:
    /// parent 10 with a childless first child and a second child that has one child gives parent
    /// 10, first child 11, second child 12, grandchild 13, and id ends at 13.
    /// </summary>
    private IVariable AssignIdForChild(ref int id, IVariable variable)
    {
      var oldId = variable.Id;
      variable.Id = id;
      // No same-named variable in the folder means a clone, so it is added as a new element. The
      // id change is published only when it had a previous nonzero id. Otherwise the existing row
      // is re-keyed in the folder store and the change is always published.
      if (FindByName(variable.Name, variable.FolderId) == null)
      {
        AddElement(variable); /*For Clone*/
        // Binding Service will revert the deleted changes.
        if (oldId != 0 && variable.Id != oldId)
          EventPublisher.Publish(new VariableIdChangedBindingEvent(oldId, variable.Id));
      }
      else
      {
        _dbConnector.Folders.ChangeId(oldId, variable.Id, variable.FolderId); /*For Paste*/
        EventPublisher.Publish(new VariableIdChangedBindingEvent(oldId, variable.Id));
      }
      if (variable.IsParent && variable.Children != null)
      {
        foreach (var child in variable.Children)
        {
          id = id + 1;
          AssignIdForChild(ref id, child);
        }
      }
      return variable;
    }

    /// <summary>
    /// Device address is not allowed in the parent level of nested UDT variables
    /// </summary>
    private bool CanEnableDeviceAddress(IVariable variable, IProperty propertiesToBeAdded, VariableTypes variableType)
    {
      // Returns false for variables in a symbol folder. A child clears IsTagNode and is enabled
      // only when its top-level parent's driver cannot auto-allocate. A top-level variable is
      // enabled unless its Source is INTERNAL, or it is a UDT whose only property is a Tag one.
      var folder = FindFolderById(variable.FolderId);
      if (folder?.IsSymbolFolder ?? false)
      {
        return false;
      }

      if (variable.VariableParent != null)
      {
        variable.IsTagNode = false;
        return !CanAutoAllocateDeviceAddressDriver(GetToplevelParent(variable));
      }

      // IsTagNode is set when any property child's name contains "Tag". A null property set or
      // null Children gives false.
      bool isTagNode = propertiesToBeAdded?.Children?.Any(x => x.Name.Contains("Tag")) ?? false;
      variable.IsTagNode = isTagNode;
      if (isTagNode && variableType == VariableTypes.UDT && propertiesToBeAdded.Children.Count() == 1)
      {
        return false;
      }
      // Upper-casing with the invariant culture makes "internal" in any casing count as INTERNAL.
      // A null Source does not match, so it enables the address.
      if (!string.Equals(variable.Source?.ToUpper(CultureInfo.InvariantCulture), "INTERNAL") && variable.VariableParent == null)
      {
        return true;
      }
      return false;
    }

    private void ClearDeviceAddressCache()
    {
      _deviceAddressProperties.Clear();
    }

    /// <summary>
    /// A non-parent whose BaseAddressEnabled is not false is left untouched. If the driver cannot
    /// auto-allocate, the variable's own Address and every flattened entry are cleared. If it can,
    /// the flattened entries are cleared only when the variable's own address is blank.
    /// </summary>
    private void ClearDeviceAddressFor(IVariable variable)
    {
      bool canAutoAllocateDeviceAddressDriver = CanAutoAllocateDeviceAddressDriver(variable);
      if (!variable.IsParent && variable.BaseAddressEnabled != false)
      {
        return;
      }
      if (!canAutoAllocateDeviceAddressDriver)
      {
        variable.Address = string.Empty;
        foreach (var flattenedVariable in variable?.Flatten())
        {
          flattenedVariable.Address = string.Empty;
        }
      }
      if (canAutoAllocateDeviceAddressDriver && string.IsNullOrWhiteSpace(variable.Address))
      {
        foreach (var flattenedVariable in variable?.Flatten())
        {
          flattenedVariable.Address = string.Empty;
        }
      }
    }

    private bool ContainsId(int id, ICollection<int> existingIDs = null)
    {
      // An id counts as taken if it is in the caller's pending set or already stored in the folder
      // store. With a null set, only the store is checked.
      return (existingIDs != null && existingIDs.Contains(id)) || _dbConnector.Folders.ContainsVariableId(id);
    }

    private IDictionary<string, object> CreateAlarmBindingStructure(string bindType, string bindObject, string bindField, string bindDirection)
    {
      // For bindObject "A" and bindField "B", the alarm lookup path is "@allAlarm.A.B".
      var sourcePath = bindObject + "." + bindField;
      var root = _targetService?.AlarmService.GetBindingDictionary("@allAlarm." + sourcePath);
      if (root.TryGetValue("Source", out Dictionary<string, object> ruleDictionary))
      {
        // Dictionary.Add throws if the rule dictionary already holds a "Mode" key.
        ruleDictionary.Add("Mode", bindDirection);
      }
      return root;
    }

    /// <summary>
    /// Creates an id-less element whose folder and DataSharing always come from the top-level
    /// parent. Source (non-UDT only) and RetentiveEnabled come from sourceVariable when one is
    /// given, or else from the top-level parent. It does not add itself to the parent;
    /// CreateElement does that.
    /// </summary>
    private IVariable CreateArrayElementVariable(string elementName, string elementType, IVariable parentVariable, bool copyAdditionalProperties = false, IVariable sourceVariable = null)
    {
      IVariable variable = variableFactory.CreateVariableWithoutId();
      IVariable baseTypeVariable = GetToplevelParent(parentVariable);
      IVariable dataVariable = sourceVariable ?? baseTypeVariable;

      variable.Parent = parentVariable;
      variable.BaseAddressEnabled = parentVariable.BaseAddressEnabled;
      variable.Name = elementName;
      variable.FolderId = baseTypeVariable.FolderId;
      // Runs before SetDataType, so it sees the type the new variable starts with. The copy below
      // or CreateElement can later overwrite Size.
      SetVariableSize(variable);
      variable.SetDataType(elementType, true);
      if (variable.VariableType != VariableTypes.UDT)
      {
        variable.Source = GetVariableSource(dataVariable);
      }
      variable.DataSharing = baseTypeVariable.DataSharing;
      variable.RetentiveEnabled = dataVariable.RetentiveEnabled;
      if (copyAdditionalProperties)
      {
        variable.Upper = dataVariable.Upper;
        variable.Lower = dataVariable.Lower;
        variable.Size = dataVariable.Size;
        variable.InputRange = dataVariable.InputRange;
        variable.EnableVariableLength = dataVariable.EnableVariableLength;
        variable.InitialValue = dataVariable.InitialValue;
        variable.Address = dataVariable.Address;
      }
      return variable;
    }

    /// <summary>
    /// Builds the "Children" list recursively. The parent's id is reserved first, and each child's
    /// id is added to existingIDs at once, so siblings and descendants never draw the same id from
    /// GetNextAvailableId. Example: old parent name "Motor", new name "Motor_1", child "Motor[0]"
    /// becomes "Motor_1[0]".
    /// </summary>
    private void CreateChildVariables(IVariable variable, IDictionary<string, object> dict, string oldParentVarName, string newParentVarName, ref ICollection<int> existingIDs)
    {
      if (dict.TryGetValue("Children", out object childList) && childList != null)
      {
        existingIDs.Add(variable.Id);
        foreach (object childItem in (IList<object>)childList)
        {
          var child = childItem as IDictionary<string, object>;
          var childId = GetNextAvailableId(existingIDs);
          existingIDs.Add(childId);
          var childVariable = variableFactory.CreateVariableWithProperties(child, childId, variable.FolderId);

          SetSourceInternalForTia(childVariable);

          if (child != null)
          {
            string name = child["Name"].ToString();
            childVariable.Parent = variable;
            // Replace rewrites every occurrence of the old parent name in the child's name, not
            // only the first.
            childVariable.Name = name.Contains(oldParentVarName) ? name.Replace(oldParentVarName,newParentVarName) : name;
          }
          variable.AddArrayElement(childVariable);
          // Recursion carries the same id set by ref, so reservations made deep in the tree stay
          // visible to later siblings.
          if (child != null && child.TryGetValue("Children", out object subChildList) && subChildList != null)
          {
            CreateChildVariables(childVariable, child, oldParentVarName, newParentVarName, ref existingIDs);
          }
        }
      }
    }

    /// <summary>
    /// An explicit nonzero size wins; 0 lets UpdateVariableSize derive it. With childVariable
    /// false, the element is returned without being added to the parent's element list.
    /// </summary>
    private IVariable CreateElement(IVariable variable, string name, string elementType, int size = 0, bool childVariable = true, bool copyAdditionalProperties = false, IVariable sourceVariable = null)
    {
      IVariable userDefinedType = CreateArrayElementVariable(name, elementType, variable, copyAdditionalProperties, sourceVariable);
      if (size != 0)
      {
        userDefinedType.Size = size;
      }
      else
      {
        UpdateVariableSize(userDefinedType);
      }
      if (childVariable)
      {
        variable.AddArrayElement(userDefinedType);
      }
      return userDefinedType;
    }

    /// <summary>
    /// For each folder entry, it reads ParentId, IsSymbolFolder and ID, where a failed parse gives
    /// 0 or false. It renames the folder on a name clash, creates it, and then creates variables
    /// from the same top-level dictionary. The original folder ID is passed as oldFolderID so
    /// CreateNewVariable can match it against each variable's FolderId. Returns the new folder ids.
    /// </summary>
    private List<int> CreateFolderVariablesFromData(Dictionary<string, object> deserializedFolderList,
      ref List<IVariableFolder> folderList
      , ref List<string> unPastedVariables
      , bool isPaste = false)
    {
      var parentIdList = new List<int>();
      object foldersList;
      if (deserializedFolderList.TryGetValue("Folders", out foldersList))
      {
        foreach (object folder in (IList<object>)foldersList)
        {
          // Checked before each folder, so folders already created, and their variables, remain
          // when the limit is reached.
          if (CanAddFolder == false)
            break;
          var dict = folder as IDictionary<string, object>;
          if (dict != null)
          {
            var parentId = 0;
            int.TryParse(dict["ParentId"].ToString(), out parentId);
            var isSymbolFolder = false;
            bool.TryParse(dict["IsSymbolFolder"].ToString(), out isSymbolFolder);
            var folderName = dict["Name"].ToString();
            if (FindFolderByName(folderName) != null)
            {
              folderName = NamingServiceHelper.GetNextAvailableName(this, folderName, int.MaxValue, CopyModelType.VariableFolder);
            }
            var folderId = 0;
            int.TryParse(dict["ID"].ToString(), out folderId);
            var newFolderId = CreateFolder(folderName, parentId, isSymbolFolder, folderId, isPaste);
            var folderItem = FindFolderById(newFolderId);
            if (folderItem != null)
            {
              parentIdList.Add(folderItem.ID);

              CreateVariableFromData(deserializedFolderList, newFolderId, ref unPastedVariables, true, folderId, isPaste);

              folderList.Add(folderItem);
            }
          }
        }
      }
      return parentIdList;
    }

    /// <summary>
    /// Create new variable frrom data.
    /// </summary>
    /// <param name="isFolder">Whether xml is of folder or not</param>
    /// <param name="oldFolderID">Already exists Folder ID, Only used for paste.</param>
    /// <param name="isPaste">Whether paste operation of not.</param>
    /// <param name="dict">xml data</param>
    /// <param name="initialFolderId">Initial Folder ID where variables needs to be created</param>
    /// <param name="varTypesContent">Variable Type List</param>
    private IVariable CreateNewVariable(bool isFolder,
      int oldFolderID,
      bool isPaste,
      IDictionary<string, object> dict, 
      int initialFolderId,
      Dictionary<string, object> varTypesContent,
      string newName)
    {
      // Get varriable type from Json dictionary.

      var propertyList = variableFactory.GetPropertiesFromData(dict);
      // First throws InvalidOperationException if the data has no Type property. variableType is
      // null when the value is not an IValueContainer.
      var variableType = (propertyList.First(sr => sr.Name == SharedInterfaces.CollectionProperties.Type).Value as IValueContainer)?.Data?.ToString();
      
      // Target folder rule: it starts from initialFolderId and takes the entry's FolderId when the
      // initial one is 0. The entry's own folder is used if that folder's parent is the current
      // target, and it reverts to the initial folder for a symbol-folder paste or an unknown
      // folder. Example: paste into 5, entry folder 8 with parent 5 gives 8; entry folder 8 with
      // parent 3 stays at 5.
      var folderId = initialFolderId;
      int varFolderId = 0;
      IVariable newVariable = null;

      // Check whether variable exist in this folder
      if (dict.ContainsKey("FolderId"))
      {
        // A failed parse leaves varFolderId at 0.
        int.TryParse(dict["FolderId"].ToString(), out varFolderId);
        if (folderId == 0)
        {
          folderId = varFolderId;
        }
        var folder = _dbConnector.Folders.FirstOrDefault(i => i.ID == varFolderId);
        if (folder != null)
        {
          if (folder.ParentId == folderId)
          {
            folderId = varFolderId;
          }
          if (IsSymbolVariablePaste(folder.IsSymbolFolder, isPaste))
          {
            folderId = initialFolderId;
          }
        }
        else
        {
          folderId = initialFolderId;
        }
      }
      // A registered type name is created only when GetVariableTypeInfo accepts it against the
      // embedded VariableTypeList. Any other name goes through CreateNormalOrIsArrayVariable. Null
      // means nothing was created, and the caller records the name as unpasted.
      if (IsSameVariableFolderId(isFolder, oldFolderID, varFolderId))
      {
        if (!string.IsNullOrEmpty(variableType) && variableTypeService.GetVariableTypeByName(variableType) != null)
        {
          if (variableTypeService.GetVariableTypeInfo(varTypesContent, variableType, isPaste))
          {
            newVariable = CreateVariable(dict, folderId, newName);
          }
        }
        else
        {
          newVariable = CreateNormalOrIsArrayVariable(variableType, dict, folderId, newName);
        }
      }
      return newVariable;
    }

    private IVariable CreateNormalOrIsArrayVariable(
      string variableType,
      IDictionary<string, object> dict,
      int folderId,
      string newName = null)
    {
      IVariable newVariable = null;
      // Accepts an array type string or any VariableTypes name except UDT. Enum.TryParse is
      // case-sensitive here and also accepts numeric strings. An unregistered UDT name therefore
      // returns null.
      if ((Enum.TryParse(variableType, out VariableTypes varType) && varType != VariableTypes.UDT) || VariableHelper.IsArrayString(variableType))
      {
        newVariable = CreateVariable(dict, folderId, newName);
      }

      return newVariable;
    }

    private IDictionary<string, object> CreateRecipeBindingStructure(string bindType, string bindObject, string bindField, string bindDirection)
    {
      var sourcePath = bindObject + "." + bindField;
      // For bindObject "F.G.I" and bindField "P", the recipe lookup path is "@recipe.F.G.I.P".
      var root = _targetService?.RecipeService.GetBindingDictionary("@recipe." + sourcePath);

      IDictionary<string, object> source = new Dictionary<string, object>();
      if (root.TryGetValue("Source", out source))
      {
        source.Add("Mode", bindDirection);
      }
      if (source.TryGetValue("Source", out Dictionary<string, object> ruleDictionary) &&
        ruleDictionary.ContainsKey(CollectionProperties.RecipeBindingIdentifier.ToString()) &&
        (RecipeBindingType)Enum.Parse(typeof(RecipeBindingType), ruleDictionary.GetValue<object>(CollectionProperties.RecipeBindingIdentifier.ToString()).ToString()) == RecipeBindingType.Ingredient)
      {
        var splitedSourcePath = sourcePath.Split('.');
        if (splitedSourcePath.Count() > 3 && string.IsNullOrEmpty(ruleDictionary["Property"].ToString()))
        {
          ruleDictionary["Property"] = splitedSourcePath[3];
          ruleDictionary["IngredientName"] = splitedSourcePath[2];
          ruleDictionary["FamilyName"] = splitedSourcePath[0];
          ruleDictionary["GroupName"] = splitedSourcePath[1];
          ruleDictionary["Name"] = splitedSourcePath[0];
        }
      }
      return root;
    }

    private Dictionary<string, object> CreateTargetBindingStructure(string bindType, string bindObject, string bindField, string bindDirection)
    {
      // The object and field are joined and split on '.', so "A.B" with field "C" gives the list
      // A, B, C for DictionaryFromStringList.
      var pathList = (bindObject + "." + bindField).Split('.').ToList();

      Dictionary<string, object> ret = new Dictionary<string, object>();
      // Node Binding
      Dictionary<string, object> sourceNode = new Dictionary<string, object>()
      {
        { "Type", Enum.GetName(typeof(CollectionProperties), CollectionProperties.Binding) },
        { "BindingType", Enum.GetName(typeof(CollectionProperties), CollectionProperties.Target) },
        { "Source", GraphicObjectBindingHelper.DictionaryFromStringList(pathList) },
        { "Mode", bindDirection },
      };
      var targetAsDictionary = sourceNode["Source"] as Dictionary<string, object>;
      ret.Add("Source", sourceNode);
      // The Expression key is added to the nested path dictionary only when it is a Dictionary.
      targetAsDictionary?.Add("Expression", ConditionService.UnknownUpperRelationalOperator);
      return ret;
    }

    /// <summary>
    /// Builds an INTERNAL variable with empty Upper and Lower. A null folderId keeps the factory's
    /// folder. UDT types get array children when UdtType is null or an array type. Other types have
    /// their data type set again from the enum value GetVariableType returns.
    /// </summary>
    private IVariable CreateVariable(string name, string type, int? folderId)
    {
      IVariable userDefinedType = variableFactory.CreateVariableWithoutId();
      userDefinedType.Source = INTERNAL;
      userDefinedType.Name = name;
      userDefinedType.Upper = string.Empty;
      userDefinedType.Lower = string.Empty;
      if (folderId != null)
      {
        userDefinedType.FolderId = folderId.Value;
      }

      userDefinedType.SetDataType(type, true);
      var variableType = VariableHelper.GetVariableType(type);
      if (variableType == VariableTypes.UDT)
      {
        if (userDefinedType.UdtType == null ||
          (userDefinedType.UdtType != null && userDefinedType.UdtType.VarTypeName == UdtTypes.Array))
        {
          UpdateIsArrayChildren(userDefinedType);
        }
      }
      else
      {
        userDefinedType.SetDataType(variableType.ToString(), true);
      }

      return userDefinedType;
    }

    /// <summary>
    /// The name comes from newName, or from the data's Name when newName is empty, and is made
    /// unique within the folder. The variable is built with EmptyId; GenerateId assigns the real id
    /// later. Children are renamed from the original data name to the final name, and HandleEvents
    /// is switched on only after the tree and the name are in place.
    /// </summary>
    private IVariable CreateVariable(IDictionary<string, object> dict,
      int folderId,
      string newName = null)
    {
      // Get Name
      string name;
      if (!string.IsNullOrEmpty(newName))
      {
        name = newName;
      }
      else
      {
        name = dict["Name"].ToString();
      }
      if (FindByName(name, folderId) != null)
      {
        //Folder Name and GlobalNameSpace are not same for variables table
        name = NamingServiceHelper.GetNextAvailableName(this, name, int.MaxValue, CopyModelType.Variable, folderId);
      }
      var identifier = EmptyId;

      var newVariable = variableFactory.CreateVariableFromData(dict, identifier, dict["Name"].ToString(), name, folderId);
      SetSourceInternalForTia(newVariable);
      // The set starts empty for each variable, so reservations cover only ids handed out within
      // this variable's own child tree.
      ICollection<int> varIDs = new HashSet<int>();
      CreateChildVariables(newVariable, dict, dict["Name"].ToString(), name, ref varIDs);
      newVariable.Name = name;

      if (newVariable is IVariableInternal variable)
      {
        variable.HandleEvents = true;
      }

      return newVariable;
    }

    private IDictionary<string, object> CreateVariableBindingStructure(string bindType, string bindObject, string bindField, string bindDirection)
    {
      var sourcePath = bindObject + "." + bindField;
      var root = GetBindingDictionary(sourcePath, true);

      // Mode is added only when the lookup returned a root that holds a Source dictionary;
      // otherwise the root, possibly null, is returned as is.
      if (root != null && root.TryGetValue("Source", out Dictionary<string, object> ruleDictionary))
      {
        ruleDictionary.Add("Mode", bindDirection);
      }
      return root;
    }

    /// <summary>
    /// Returns null when the data is not a JSON object, and otherwise a list that may be empty.
    /// isFolder false and oldFolderID -1 mark a plain variable paste.
    /// </summary>
    private IEnumerable<IVariable> CreateVariableFrom(string data, int folderId, bool updateProgress, ref List<string> unPastedVariables, bool isPaste = false)
    {
      var deserializedVarList = DeserializeData(data);
      if (deserializedVarList != null)
      { 
        return CreateVariableFromData(deserializedVarList, folderId, ref unPastedVariables, false, -1, isPaste);
      }
      return null;
    }

    /// <summary>
    /// Walks the "Variables" list, creating each entry. It gives each created variable an id,
    /// synchronizes its flattened tree, and collects it. When paste creation fails, the entry's
    /// name goes to unPastedVariables. For duplication, binding and device-address updates may
    /// append more variables to newVariables by ref.
    /// </summary>
    private List<IVariable> CreateVariableFromData(Dictionary<string, object> deserializedVarList,
      int folderId,
      ref List<string> unPastedVariables,
      bool isFolder = false,
      int oldFolderID = -1,
      bool isPaste = false,
      int duplicateNumber = 0,
      IList<IVariableBindingInfo> bindingInfo = null,
      IList<IDuplicateDeviceAddressItemViewModel> deviceAddressInfo = null,
      IDictionary<int, IList<DuplicateVariableKeyValuePair>> duplicateNames = null)
    {
      var initialFolderId = folderId;
      object varList;

      Dictionary<string, object> varTypesContent = new Dictionary<string, object>();

      if (deserializedVarList.TryGetValue("VariableTypeList", out var variableTypeList))
      {
        // If VariableTypeList is not a dictionary, the as-cast makes varTypesContent null.
        varTypesContent = variableTypeList as Dictionary<string, object>;
      }
      List<IVariable> newVariables = new List<IVariable>();

      if (deserializedVarList.TryGetValue("Variables", out varList))
      {
        foreach (object variableItem in (IList)varList)
        {
          var variable = variableItem as IDictionary<string, object>;
          string newName = null;
          variable.TryGetValue("Id", out int id);
          // A duplicate name is used only when duplicateNumber is between 1 and the list count.
          // Example: duplicateNumber 2 with three entries picks the second entry's name.
          if (duplicateNames != null && duplicateNames.TryGetValue(id, out IList<DuplicateVariableKeyValuePair> duplicateList)
            && duplicateList != null && duplicateList.Count >= duplicateNumber && duplicateNumber > 0)
          {
            newName = duplicateList[duplicateNumber - 1].VariableName;
          }
          var newVariable = CreateNewVariable(isFolder, oldFolderID, isPaste, variable, initialFolderId, varTypesContent, newName);
          if (newVariable != null)
          {
            // The id is assigned before Flatten().Synchronize(), so the synchronized tree already
            // carries it.
            GenerateId(folderId, newVariable);
            newVariable.Flatten().Synchronize();
            newVariables.Add(newVariable);
            if (duplicateNumber > 0 && bindingInfo != null)
            {
              UpdateBindingsAndDeviceAddress(variable, newVariable, bindingInfo, duplicateNumber, ref newVariables, deviceAddressInfo, duplicateNames);
            }
          }
          else
          {
            string name;
            if (variable.TryGetValue(SharedInterfaces.CollectionProperties.Name, out name) && isPaste)
            {
              unPastedVariables.Add(name);
            }
          }
        }
      }
      return newVariables;
    }

    /// <summary>
    /// Returns 1 for an empty store, and otherwise the highest folder ID plus 1. Example: IDs 1, 2,
    /// 7 give 8, so gaps are not reused.
    /// </summary>
    private int EmptyFolderId()
    {
      if (!_dbConnector.Folders.Any())
      {
        return 1;
      }
      return (_dbConnector.Folders.Select(x => x.ID)).Max() + 1;
    }

    /// <summary>
    /// Returns the lowest SymbolFolderId from 1 to MAX_SYMBOLFOLDER_COUNT that no folder uses.
    /// Example: 1, 2 and 4 in use give 3. When every slot is taken, the loop ends on
    /// MAX_SYMBOLFOLDER_COUNT and returns it.
    /// </summary>
    private int EmptySymbolFolderId()
    {
      if (!_dbConnector.Folders.Any())
      {
        return 1;
      }
      int symbolFolderId = 1;
      for (int i = 1; i <= MAX_SYMBOLFOLDER_COUNT; i++)
      {
        symbolFolderId = i;
        if (!_dbConnector.Folders.Any(x => x.SymbolFolderId.Equals(symbolFolderId)))
        {
          break;
        }
      }
      return symbolFolderId;
    }

    private IEnumerable<IVariableFolder> GetAllFolders()
    {
      // Returns the connector's folder collection directly rather than a filtered or projected
      // view.
      return _dbConnector.Folders;
    }
  }
}
