/*
 * Holds the state of a duplicate wizard that copies either the selected objects on a screen canvas
 * or a range of local variables, and points the bindings of the copies at incremented sources.
 * Passing a ScreenCanvas selects screen mode, and IsScreen then decides which branch every
 * mode-specific method takes. InitializeAsync must be awaited first, because it sets up the
 * services, equipment names and root folders that the later steps read. CreateDuplicateObjects
 * fills a map from each source to its copies, and InitBindingsAsync collects the incrementable
 * bindings of the sources, with device-address details for bound variables. ValidateBindings then
 * writes the incremented binding text into the copies, finds or creates the variables those texts
 * name, and records binding errors and warnings. The copies, the variables created for bindings
 * and the device-address variables are exposed as collections for the caller to add.
 */
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.BindingManagement;
using Bellero.Core.Controls;
using Bellero.Core.Device;
using Bellero.Core.Duplicate;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Helpers;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.SystemArchitecture;
using Domain.Core.VariableManagement;
using Bellero.SharedInterfaces.Helper;
using BRASANO.Core.GraphicObjects;
using BRASANO.GalbeNor.Interfaces.Models;
using BRASANO.MiviTia.Defines;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
   /// <summary>
   /// NumberOfDuplicates, SetProperty and OnPropertyChanged are not declared here and come from the
   /// DuplicateContext base; the rest of the duplicate state lives in this class.
   /// </summary>
   public class VariableDuplicateContext : DuplicateContext
   {
      /// <summary>
      /// Store scope passed to every service lookup and to the property definition lookup, so all
      /// reads and copies happen against the same store.
      /// </summary>
      public StoreInfo StoreInfo { get; }

      /// <summary>
      /// Used only to scope the local variable service to the screen whose local variables are
      /// being duplicated.
      /// </summary>
      private readonly Guid _screenUniqueId;

      /// <summary>
      /// Assigned in InitializeAsync and used for every copy made here, both of screen objects and
      /// of variables; it is null until that call has run.
      /// </summary>
      private IPropertyObjectFactory _propertyObjectFactory;

      private IServiceClientFactory _serviceClientFactory;

      /// <summary>
      /// Caps selected objects times duplicate count in screen mode: 10 selected objects with 100
      /// duplicates gives 1000 and passes, while 10 with 101 gives 1010 and throws.
      /// </summary>
      public const int ObjectDuplicateMaxLimit = 1000;

      /// <summary>
      /// Warnings gathered by ValidateBindings; a new set replaces this one on every validation
      /// run, so the warnings from earlier runs are not kept.
      /// </summary>
      private ISet<DuplicateErrorItem> _errorItems;

      /// <summary>
      /// Cache of the source local variables sorted by name; once filled it is kept for the life of
      /// the context, so object creation and binding setup both see the same list.
      /// </summary>
      private IList<LocalVariable> _srcLocalVariables;

      private readonly IPropertyEditorBuilder _propertyEditorBuilder;

      private readonly IVariablePropertyEditorProvider _variablePropertyEditorProvider;

      /// <summary>
      /// Variables created during validation so that incremented bindings have something to point
      /// to, keyed by the source item they are attached to; the same copies also go into the main
      /// map and ObjectsToAdd.
      /// </summary>
      private readonly Dictionary<PropertyObject, IList<PropertyObject>> _extraBindingVariablesToAdd;

      /// <summary>
      /// Root variables whose group row the user has expanded; kept outside the rebuilt binding
      /// list so GetHierarchicalBindings can restore the expansion state each time it runs.
      /// </summary>
      private readonly IList<Variable> _expandedItems = new List<Variable>();

      /// <summary>
      /// Only UI-level services are resolved here; the store-bound services are obtained later in
      /// InitializeAsync, so the instance is not usable for duplication until that has been
      /// awaited.
      /// </summary>
      public VariableDuplicateContext(StoreInfo store, Guid screenUniqueId, RangeCollection range, ScreenCanvas screenCanvas = null,
         ContainerGraphicVisual container = null)
      {
         _screenUniqueId = screenUniqueId;
         StoreInfo = store;
         Range = range;
         Container = container;
         ScreenCanvas = screenCanvas;
         _propertyEditorBuilder = UiServiceProvider.Resolve<IPropertyEditorBuilder>();
         SourceToObjectsToAddMap = new Dictionary<PropertyObject, IList<PropertyObject>>();
         _extraBindingVariablesToAdd = new Dictionary<PropertyObject, IList<PropertyObject>>();
         ObjectsToAdd = new List<PropertyObject>();
         _variablePropertyEditorProvider = UiServiceProvider.Resolve<IVariablePropertyEditorProvider>();
      }

      /// <summary>
      /// Every UI service lookup in this class goes through this shared provider instance.
      /// </summary>
      public IUIServiceProvider UiServiceProvider => UIServiceProvider.Instance;

      /// <summary>
      /// Must be awaited before creating duplicates or binding data, because those steps read the
      /// services, AllFolders and AllFoldersById that are set here; it throws at once if the
      /// factory is null.
      /// </summary>
      public async Task InitializeAsync(IServiceClientFactory serviceClientFactory)
      {
         _serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));
         _propertyObjectFactory = _serviceClientFactory.GetInstance<IPropertyObjectFactory>(StoreInfo);
         LocalVariableService = _serviceClientFactory.GetInstance<ILocalVariableService>(StoreInfo, _screenUniqueId);
         VariableService = _serviceClientFactory.GetInstance<IVariableService>(StoreInfo);
         DriverService = _serviceClientFactory.GetInstance<IDriverService>(StoreInfo);
         DriverManagerInterface = UiServiceProvider.Resolve<IDriverManagerInterface>();
         // A null filter is passed, so the names of all equipment in the store are loaded.
         AllEquipmentNames = await DriverService.GetByFilterAsync<Equipment, string>(null, x => x.Name).ToListAsync().ConfigureAwait(true);
         // Only top-level folders (ParentId null) are loaded, keyed by name; InitBindingsImpl,
         // IsChildElement and GetVariableNameFromFullName use this to tell whether the first
         // dotted segment of a name is a folder.
         AllFolders = await VariableService.GetByFilterAsync<VariableFolder>(x => x.ParentId == null)
            .ToDictionaryAsync(x => x.Name).ConfigureAwait(true);
         // Same root folders keyed by id, used by GetFullName to prefix a variable's name with its
         // folder.
         AllFoldersById = AllFolders.Values.ToDictionary(x => x.UniqueId);
      }

      public ContainerGraphicVisual Container { get; }

      internal ScreenCanvas ScreenCanvas { get; }

      public ILocalVariableService LocalVariableService { get; private set; }

      public IVariableService VariableService { get; private set; }

      public IDriverService DriverService { get; private set; }

      public IDriverManagerInterface DriverManagerInterface { get; private set; }


      /// <summary>
      /// Paging and filter data used with Range when the ids of the source local variables are
      /// requested.
      /// </summary>
      public PageRequest PageRequest { get; set; }

      public RangeCollection Range { get; }

      /// <summary>
      /// Screen mode only: supplies the actual duplicate count, the offset for each duplicate index
      /// and the grid extent written by SetGridSelectedArea; it must be set before any screen-mode
      /// method runs.
      /// </summary>
      public ObjectPositionInfo ObjectPositionInfo { get; set; }

      public bool IsScreen
      {
         get { return ScreenCanvas != null; }
      }

      /// <summary>
      /// Set by InitBindingsAsync; GetHierarchicalBindings returns an empty list while it is still
      /// null.
      /// </summary>
      public IList<VariableBindingInfo> AvailableBindings { get; private set; }


      public ISet<DuplicateErrorItem> ErrorItems
      {
         get => _errorItems;
         set => SetProperty(ref _errorItems, value);
      }

      /// <summary>
      /// Each source maps to its copies in creation order: both creation paths add all sources for
      /// duplicate 1, then duplicate 2 and so on, so index i of a list is the copy for duplicate
      /// i+1, which PrepareHelperItems and GetMatchingGraphicObject rely on.
      /// </summary>
      private IDictionary<PropertyObject, IList<PropertyObject>> SourceToObjectsToAddMap { get; }

      /// <summary>
      /// Flat list of every copy to be created, including variables generated for bindings during
      /// validation.
      /// </summary>
      public ICollection<PropertyObject> ObjectsToAdd { get; }

      /// <summary>
      /// Created afresh by ValidateBindings and filled there, mapping a device-address source
      /// variable to the new variables that take over its Source.
      /// </summary>
      public IDictionary<Variable, IList<Variable>> DeviceAddressVariablesToAdd { get; private set; }

      /// <summary>
      /// Wraps the live dictionary rather than copying it, so later additions and ClearObjectsToAdd
      /// show through the returned view.
      /// </summary>
      public IReadOnlyDictionary<PropertyObject, IList<PropertyObject>> ExtraBindingVariablesAdded
      {
         get { return new ReadOnlyDictionary<PropertyObject, IList<PropertyObject>>(_extraBindingVariablesToAdd); }
      }

      public IList<string> AllEquipmentNames { get; private set; }

      public IDictionary<string, VariableFolder> AllFolders { get; private set; }

      public IDictionary<Guid, VariableFolder> AllFoldersById { get; private set; }

      public string BindingPageTitle
      {
         get
         {
            // The page title text is picked by mode: one text from the screen design resources for
            // screen objects, another from the variable resources for variables.
            return IsScreen
               ? LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TXT_SCREEN_OBJECT_DUPLICATE_SOURCE_INCREMENT")
               : LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "HEADER_BINDING_SOURCE");
         }
      }

      /// <summary>
      /// List of sources that are to be duplicated
      /// </summary>
      public IReadOnlyList<PropertyObject> SourceItems
      {
         // Builds a new list from the map keys on each call; once validation has attached
         // generated variables, it only includes sources that have copies.
         get { return SourceToObjectsToAddMap.Keys.ToList().AsReadOnly(); }
      }

      /// <summary>
      /// Records the copy both under its source, for index-based lookup, and in the flat list the
      /// caller will add.
      /// </summary>
      public void AddItemToObjectToCreate(PropertyObject src, PropertyObject copy)
      {
         AddToCopy(SourceToObjectsToAddMap, src, copy);
         ObjectsToAdd.Add(copy);
      }

      /// <summary>
      /// Starts an empty list the first time a source is seen, so the caller can append copies
      /// without checking for the key.
      /// </summary>
      private static void AddToCopy(IDictionary<PropertyObject, IList<PropertyObject>> dictionary, PropertyObject src,
         PropertyObject copy)
      {
         if (!dictionary.ContainsKey(src))
         {
            dictionary[src] = new List<PropertyObject>();
         }

         dictionary[src].Add(copy);
      }

      /// <summary>
      /// Same pattern as AddToCopy, for the device-address map; it relies on ValidateBindings
      /// having created DeviceAddressVariablesToAdd first.
      /// </summary>
      private void AddToDeviceAddressVariables(Variable src, Variable copy)
      {
         if (!DeviceAddressVariablesToAdd.ContainsKey(src))
         {
            DeviceAddressVariablesToAdd[src] = new List<Variable>();
         }

         DeviceAddressVariablesToAdd[src].Add(copy);
      }

      internal int GetDuplicateCount()
      {
         // In screen mode the count comes from ObjectPositionInfo, which may differ from the
         // requested NumberOfDuplicates; in variable mode NumberOfDuplicates is used directly.
         return IsScreen ? ObjectPositionInfo.GetActualDuplicateCount() : NumberOfDuplicates;
      }

      internal Task CreateDuplicateObjects()
      {
         // Dispatches on mode; both branches clear the previous results first, so calling this
         // again rebuilds the copies instead of adding to them.
         return IsScreen ? CreateScreenDuplicateObjects() : CreateVariableDuplicateObjects();
      }

      private async Task CreateScreenDuplicateObjects()
      {
         // Clearing first makes each rebuild replace the earlier copies, which matters because the
         // wizard can rebuild after the user changes settings.
         ClearObjectsToAdd();

         await Task.CompletedTask.ConfigureAwait(true);

         var actualDuplicateCount = ObjectPositionInfo.GetActualDuplicateCount();
         // Zero or negative duplicate counts, or an empty selection, leave the map empty and
         // create nothing.
         if (actualDuplicateCount < 1)
         {
            return;
         }

         if (ScreenCanvas.SelectedItems.Count == 0)
         {
            return;
         }

         // The limit is checked before any copy is made, so an oversized request fails without
         // leaving partial results behind.
         if (ScreenCanvas.SelectedItems.Count * actualDuplicateCount > ObjectDuplicateMaxLimit)
         {
            throw new ApplicationLimitExceededException($"Duplicate exceeds the limit: {ObjectDuplicateMaxLimit}", ObjectDuplicateMaxLimit);
         }

         // Copies are made in the sources' order among the container's children, so the duplicates
         // keep the same relative stacking; an item not found there gets index -1 and comes first.
         var selection = ScreenCanvas.SelectedItems
            .OrderBy(x => Container.Children.IndexOf(x));

         // Collects the models of the selection and, for grid containers, measures the selected
         // area into ObjectPositionInfo before any position is computed.
         var srcPropObjects = CreateCopyInformation(selection);

         DuplicateImpl(srcPropObjects, actualDuplicateCount);
      }


      /// <summary>
      /// Keeps only GraphicVisualBase items and works on their models; the first object resets the
      /// grid extent, and each later one widens it through SetGridSelectedArea.
      /// </summary>
      private IList<PropertyObject> CreateCopyInformation(IEnumerable<IElement> selection)
      {
         var srcPropObjects = new List<PropertyObject>();
         bool isFirst = true;
         int minRow = 0;
         int minColumn = 0;
         foreach (var selected in selection.OfType<GraphicVisualBase>().Select(x => x.Model))
         {
            SetGridSelectedArea(selected, ObjectPositionInfo, isFirst, ref minRow, ref minColumn);
            isFirst = false;
            srcPropObjects.Add(selected);
         }

         return srcPropObjects;
      }


      /// <summary>
      /// Only grid containers are measured, and only objects whose row, column and both spans are
      /// plain ints, so bound or missing values are skipped. Example: first object at row 2, column
      /// 3, spans 1x2 gives LastX 3+2-3=2 and LastY 2+1-2=1; a second at row 1, column 5, spans 1x1
      /// raises LastY by 1 to 2, sets minRow to 1 and LastX to max(2, 5+1-3)=3, giving a 3-column,
      /// 2-row area.
      /// </summary>
      private static void SetGridSelectedArea(PropertyObject selected, ObjectPositionInfo objectPositionInfo, bool isFirst,
         ref int minRow, ref int minColumn)
      {
         if (objectPositionInfo.ContainerType == ContainerTypes.Grid)
         {
            var row = selected.GetValue("Location.Row");
            var column = selected.GetValue("Location.Column");
            var columnSpan = selected.GetValue("Location.ColumnSpan");
            var rowSpan = selected.GetValue("Location.RowSpan");
            if (row is int rowInt)
            {
               if (column is int columnInt)
               {
                  if (columnSpan is int columnSpanInt)
                  {
                     if (rowSpan is int rowSpanInt)
                     {
                        if (isFirst)
                        {
                           minRow = rowInt;
                           minColumn = columnInt;
                           // Each page of the wizard builds the copies again, so the extent is
                           // measured anew from the first object.
                           objectPositionInfo.LastXPosition = 0;
                           objectPositionInfo.LastYPosition = 0;
                        }
                        else
                        {
                           // The extent gathered so far grows by the amount the minimum moves.
                           if (rowInt < minRow)
                           {
                              // Shifting the minimum moves every edge measured so far, so the gap
                              // between the old and new minimum is added before the new object's
                              // own far edge is compared.
                              objectPositionInfo.LastYPosition += minRow - rowInt;
                           }

                           if (columnInt < minColumn)
                           {
                              objectPositionInfo.LastXPosition += minColumn - columnInt;
                           }

                           minRow = Math.Min(minRow, rowInt);
                           minColumn = Math.Min(minColumn, columnInt);
                        }

                        // The extent is the furthest edge (position plus span) measured from the
                        // current minimum, in columns for X and rows for Y.
                        objectPositionInfo.LastXPosition =
                           Math.Max(objectPositionInfo.LastXPosition, columnInt + columnSpanInt - minColumn);
                        objectPositionInfo.LastYPosition =
                           Math.Max(objectPositionInfo.LastYPosition, rowInt + rowSpanInt - minRow);
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Duplicate numbers start at 1 so that SetDuplicateObjectsPosition gets offset 1 for the
      /// first copy rather than the source's own place; one name generator serves the whole run, so
      /// names stay unique across all copies.
      /// </summary>
      private void DuplicateImpl(IList<PropertyObject> srcGraphicObjects, int duplicateCount)
      {
         var nameGenerator = ScreenViewModel.GetNameGenerator(ScreenCanvas);
         for (int i = 1; i <= duplicateCount; i++)
         {
            foreach (var selected in srcGraphicObjects)
            {
               // Any factory result that is not a GraphicObject stops the whole run with an
               // exception instead of skipping that object.
               var po = _propertyObjectFactory.CreateCopy(selected) as GraphicObject;
               if (po == null)
               {
                  throw new InvalidOperationException("Expected type GraphicObject");
               }

               // Unless the option to copy descriptions is set, a non-empty description is cleared
               // on the copy.
               if (!ObjectPositionInfo.ShouldDuplicateDescription &&
                   !string.IsNullOrEmpty(PrimitiveValueConverter.ConvertToString(po.GetValue("Description"))))
               {
                  po.SetValue("Description", null);
               }

               // A new id and name are assigned before positioning and recording, so the recorded
               // copy never shares its identity with the source.
               ScreenViewModel.SetNewIdAndName(nameGenerator, po);
               SetDuplicateObjectsPosition(po, i);
               AddItemToObjectToCreate(selected, po);
            }
         }
      }

      /// <summary>
      /// Changes the position of all the selected Graphic Objects individually 
      /// </summary>
      internal void UpdateGraphicObjectPositions()
      {
         // Recomputes Left and Top of every copy from its source's current position, so moving the
         // offsets does not require rebuilding the copies; the counter restarts at 1 per source,
         // so copy k gets the offset of duplicate k.
         if (!SourceToObjectsToAddMap.Any())
         {
            return;
         }

         // Only absolute-positioning containers can be adjusted here; grid containers throw, since
         // their copies are placed by row and column.
         if (!Container.DoesSupportAbsolutionPositioning())
         {
            throw new InvalidOperationException(
               "Position update is non allowed for the container type " + Container.Type);
         }

         foreach (var srcToCopies in SourceToObjectsToAddMap)
         {
            // Sources that are not graphic objects, such as variables attached for bindings, have
            // no position and are skipped.
            if (!(srcToCopies.Key is GraphicObject src))
            {
               continue;
            }

            int i = 0;
            foreach (var copy in srcToCopies.Value.OfType<GraphicObject>())
            {
               var newPosition = ObjectPositionInfo.GetNewPositionInfo(++i);
               // Values behind a binding are read from their fallback value; a missing or
               // non-numeric position counts as 0.
               var srcLeft = PrimitiveValueConverter.TryConvertToNumber<int>(src.GetValueOrFallbackValueIfBinding("Location.Left"))
                  .GetValueOrDefault();
               var srcTop = PrimitiveValueConverter.TryConvertToNumber<int>(src.GetValueOrFallbackValueIfBinding("Location.Top"))
                  .GetValueOrDefault();

               copy.SetValueOrFallbackValueInBinding("Location.Left", srcLeft + newPosition.XMargin);
               copy.SetValueOrFallbackValueInBinding("Location.Top", srcTop + newPosition.YMargin);
            }
         }
      }

      private void SetDuplicateObjectsPosition(GraphicObject po, int currentDuplicate)
      {
         // Row and column positioning is tried first, then absolute positioning; a container that
         // supports neither leaves the copy where the factory put it.
         var info = ObjectPositionInfo.GetNewPositionInfo(currentDuplicate);
         if (Container.DoesSupportRowColumnPositioning())
         {
            var row = po.GetValue("Location.Row");
            var column = po.GetValue("Location.Column");
            var newPos = GetNextRowColumn(row, column, info);
            var newRow = newPos.newRow;
            var newColumn = newPos.newColumn;
            po.SetValue("Location.Row", newRow);
            po.SetValue("Location.Column", newColumn);
         }
         else if (Container.DoesSupportAbsolutionPositioning())
         {
            po.UpdateLocationProperty("Location.Left", info.XMargin);
            po.UpdateLocationProperty("Location.Top", info.YMargin);
         }
      }

      // calculate new row and column values for the duplicate elements
      // don't depend on ObjectPositionInfo for all the values, because objects are duplicated one by one,
      // so ObjectPositionInfo cannot predict the object row and column values. they depend on each other,
      // so calculate new values based on the current values of the duplicated element and the margin.
      internal (object newRow, object newColumn) GetNextRowColumn(object row, object column, IDuplicatePositionInfo info)
      {
         // If the container model lacks Rows or Columns list properties, the row and column are
         // returned unchanged.
         var rows = Container.Model.GetValue("Rows") as IListProperty;
         var colums = Container.Model.GetValue("Columns") as IListProperty;
         if (rows == null || colums == null)
         {
            return (row, column);
         }

         // A bound row or column uses its fallback value, and a null value counts as 0.
         var r = row is BindingValue row1 ? (int)row1.FallbackValue : row != null ? (int)row : 0;
         var c = column is BindingValue column1 ? (int)column1.FallbackValue : column != null ? (int)column : 0;

         // The result is clamped to the grid: with 4 rows, row 2 plus a Y margin of 3 gives 5,
         // which becomes 3, and any negative result becomes 0; columns are clamped the same way.
         var yMargin = r + info.YMargin;
         if (yMargin > rows.Count - 1)
            yMargin = rows.Count - 1;
         var xMargin = c + info.XMargin;
         if (xMargin > colums.Count - 1)
            xMargin = colums.Count - 1;


         if (yMargin < 0)
            yMargin = 0;
         if (xMargin < 0)
            xMargin = 0;

         // A bound value is updated in place through its FallbackValue, so the copy keeps its
         // binding while gaining the new position; plain values are replaced by the int.
         if (row is BindingValue newRow)
         {
            newRow.FallbackValue = yMargin;
         }
         else
         {
            row = yMargin;
         }

         if (column is BindingValue newColumn)
         {
            newColumn.FallbackValue = xMargin;
         }
         else
         {
            column = xMargin;
         }

         return (row, column);
      }

      /// <summary>
      /// Returns the cached list when present; otherwise it fetches the ids for the current
      /// PageRequest and Range, loads those variables with the backup option and sorts them by
      /// name.
      /// </summary>
      private async Task<IList<LocalVariable>> GetSourceVariablesAsync()
      {
         if (_srcLocalVariables != null)
         {
            return _srcLocalVariables;
         }

         IList<Guid> ids = await LocalVariableService
            .GetIdsByRangeAsync<LocalVariable>(PageRequest, Range, true)
            .ConfigureAwait(true);

         var varList = new List<LocalVariable>();

         await foreach (LocalVariable var in
            LocalVariableService.GetByIdsAsync<LocalVariable>(ids, GetOptions.Backup()))
         {
            varList.Add(var);
         }

         _srcLocalVariables = varList.OrderBy(v => v.Name).ToList();

         return _srcLocalVariables;
      }

      private async Task CreateVariableDuplicateObjects()
      {
         // All existing local variable names are loaded before anything is cleared, so the
         // generated names avoid every name already in the store.
         var nameIdPairs = await LocalVariableService.GetNamesAndIdsAsync<LocalVariable>(x => true)
            .ToListAsync().ConfigureAwait(true);
         var existNames = new HashSet<string>(nameIdPairs.Select(n => n.Name));

         ClearObjectsToAdd();

         var srcLocalVariables = await GetSourceVariablesAsync().ConfigureAwait(true);

         // The name generator is seeded with the existing names and then told about each name it
         // hands out, so copies made in the same run do not collide either.
         var nameGenerator = new UniqueNameGenerator();
         nameGenerator.SetUsedNames(existNames);

         // The duplicate loop is outside the source loop: for sources A and B with two duplicates
         // the copies are made as A, B, A, B, which keeps index i of each source's list at
         // duplicate i+1.
         for (uint i = 0; i < NumberOfDuplicates; i++)
         {
            foreach (var srcVariable in srcLocalVariables)
            {
               CreateDuplicateCopies(nameGenerator, srcVariable);
            }
         }
      }

      /// <summary>
      /// The generated name is reserved only when the factory returns a LocalVariable; any other
      /// result is dropped without a copy or an error.
      /// </summary>
      private void CreateDuplicateCopies(UniqueNameGenerator nameGenerator, LocalVariable srcVariable)
      {
         var newName = nameGenerator.GetNextNameFromName(srcVariable.Name);

         var copy = _propertyObjectFactory.CreateCopy(srcVariable) as LocalVariable;
         if (copy != null)
         {
            copy.Name = newName;
            nameGenerator.AddUsedName(newName);
            AddItemToObjectToCreate(srcVariable, copy);
         }
      }

      /// <summary>
      /// Clears the copies, the generated binding variables and the flat list together so they stay
      /// consistent; ErrorItems and DeviceAddressVariablesToAdd are left for ValidateBindings to
      /// reset.
      /// </summary>
      public void ClearObjectsToAdd()
      {
         SourceToObjectsToAddMap.Clear();
         _extraBindingVariablesToAdd.Clear();
         ObjectsToAdd.Clear();
      }

      internal async Task<IList<VariableBindingInfo>> InitBindingsAsync()
      {
         // The mode test here uses ScreenCanvas directly, which matches IsScreen; the result is
         // stored in AvailableBindings as well as returned.
         if (ScreenCanvas != null)
         {
            AvailableBindings = await InitGraphicObjectBindingsAsync().ConfigureAwait(true);
         }
         else
         {
            AvailableBindings = await InitVariableBindingsAsync().ConfigureAwait(true);
         }

         return AvailableBindings;
      }

      /// <summary>
      /// Source variables come from the same cache as object creation, and one bindingTargets map
      /// is shared across them so each distinct binding text yields a single entry.
      /// </summary>
      private async Task<IList<VariableBindingInfo>> InitVariableBindingsAsync()
      {
         var availableBindings = new List<VariableBindingInfo>();

         IList<LocalVariable> srcLocalVariables = await GetSourceVariablesAsync().ConfigureAwait(true);

         var bindingTargets = new Dictionary<string, VariableBindingInfo>();

         foreach (LocalVariable variable in srcLocalVariables)
         {
            InitBindingsImpl(availableBindings, variable, bindingTargets);
         }

         await FillDeviceAddressVariablesAsync(bindingTargets).ConfigureAwait(true);

         return availableBindings;
      }

      /// <summary>
      /// Works on the models of the selected visuals; nested children are reached through the
      /// recursion in InitBindingsImpl.
      /// </summary>
      private async Task<IList<VariableBindingInfo>> InitGraphicObjectBindingsAsync()
      {
         var availableBindings = new List<VariableBindingInfo>();

         var bindingTargets = new Dictionary<string, VariableBindingInfo>();

         foreach (var graphicObject in ScreenCanvas.SelectedItems.OfType<GraphicVisualBase>())
         {
            InitBindingsImpl(availableBindings, graphicObject.Model, bindingTargets);
         }

         await FillDeviceAddressVariablesAsync(bindingTargets).ConfigureAwait(true);

         return availableBindings;
      }

      /// <summary>
      /// Only global variable bindings with a known source id are checked. Those variables are
      /// loaded with their children and swapped for the copy inside their root's hierarchy; the
      /// ones with both a Source and a DeviceAddress then get device-address details added to their
      /// binding rows.
      /// </summary>
      private async Task FillDeviceAddressVariablesAsync(Dictionary<string, VariableBindingInfo> bindingTargets)
      {
         var deviceAddressVariableToBind = bindingTargets.Values
            .Where(x => x.BindingType == BindingType.Variable && x.BindingSourceId != null)
            .Select(x => x.BindingSourceId.Value)
            .ToList();

         if (!deviceAddressVariableToBind.Any())
         {
            return;
         }

         var variables = VariableService.GetByIdsAsync<Variable>(deviceAddressVariableToBind,
            new GetOptions { IncludeChildren = true });

         var variableList = await variables.ToListAsync().ConfigureAwait(true);
         variableList = await GetVariablesWithParentFilled(variableList).ToListAsync().ConfigureAwait(true);

         var deviceAddressVariables = variableList
            .Where(x => !string.IsNullOrEmpty(PrimitiveValueConverter.ConvertToString(x.Source)) &&
                        !string.IsNullOrEmpty(x.DeviceAddress))
            .ToDictionary(x => x.UniqueId);

         if (!deviceAddressVariables.Any())
         {
            return;
         }

         // The equipment id is taken from the first binding source of each variable's Source;
         // variables whose Source is not a binding are kept but cannot match any equipment later.
         var equipmentIdsToCheck = deviceAddressVariables.Values
            .Where(x => x.Source is BindingValue value &&
                        value.BindingSources != null &&
                        value.BindingSources.Any() &&
                        value.BindingSources.First().ObjectId != null)
            .Select(x => ((BindingValue)x.Source).BindingSources.First().ObjectId.Value)
            .ToHashSet();

         var equipments = await DriverService.GetByIdsAsync<Equipment>(equipmentIdsToCheck)
            .ToDictionaryAsync(x => x.UniqueId).ConfigureAwait(true);

         // Each equipment's ParentId is read as the id of its driver, and all those drivers are
         // loaded in one call.
         var driverIdsToCheck = equipments.Values.Select(x => x.ParentId.Value).ToHashSet();
         var drivers = await DriverService.GetByIdsAsync<Driver>(driverIdsToCheck)
            .ToDictionaryAsync(x => x.UniqueId).ConfigureAwait(true);

         foreach (var duplicateItem in bindingTargets.Values.Where(x =>
                     x.BindingType == BindingType.Variable && x.BindingSourceId != null))
         {
            await PrepareDeviceAddressHelperBinding(deviceAddressVariables, duplicateItem, equipments, drivers).ConfigureAwait(true);
         }
      }

      /// <summary>
      /// Fills a binding row with what the device-address page needs: the equipment, the driver,
      /// the data type, the current and next addresses, and an editor context. When the bound
      /// variable is a member whose root is marked BaseAddress, the root becomes the row's variable
      /// and the member is added as a read-only child row.
      /// </summary>
      private async Task PrepareDeviceAddressHelperBinding(Dictionary<Guid, Variable> deviceAddressVariables,
         VariableBindingInfo binding, Dictionary<Guid, Equipment> equipments, Dictionary<Guid, Driver> drivers)
      {
         if (deviceAddressVariables.TryGetValue(binding.BindingSourceId.Value, out Variable variableWithDeviceAddress))
         {
            var variable = variableWithDeviceAddress;

            // The root is used only when it is a base-address variable; otherwise the bound
            // variable itself supplies the address.
            if (GetSelfOrRootParent(variable) is Variable parentVariable &&
                parentVariable.BaseAddress)
            {
               variable = parentVariable;
            }

            if (variable.Source is BindingValue bindingValue && bindingValue.BindingSources.FirstOrDefault() is
                   {
                      ObjectId: not null
                   } &&
                equipments.TryGetValue(bindingValue.BindingSources.First().ObjectId.Value, out var equipment))
            {
               // The driver is looked up by the equipment's parent id among the drivers loaded by
               // the caller.
               var driver = drivers[equipment.ParentId.Value];
               var duplicateAddressInfo = await GetNextDeviceAddressAsync(driver, equipment, variable).ConfigureAwait(true);

               binding.Variable = variable;
               binding.Equipment = equipment;
               binding.Driver = driver;
               binding.VariableDataType = duplicateAddressInfo.variableType;
               binding.VariableDuplicateType = DuplicateType.VariableDeviceAddress;
               binding.SourceType = equipment.Name;
               binding.DeviceAddress = variable.DeviceAddress;
               binding.DeviceAddressNextValue = duplicateAddressInfo.address;
               // Without a default base address the next address falls back to the current one,
               // and CanIncrementDeviceAddress is false.
               binding.NextDeviceAddress = !string.IsNullOrEmpty(duplicateAddressInfo.defaultAddress)
                  ? duplicateAddressInfo.defaultAddress
                  : variable.DeviceAddress;
               binding.BitOffset = duplicateAddressInfo.offset;
               binding.DuplicateVariableName = variable.FullName;
               // A variable without an editable DeviceAddress property cannot be set up here, so
               // this throws rather than leaving the row without a context.
               binding.DeviceAddressContext =
                  GetDeviceAddressContext(variable, binding.NextDeviceAddress) ??
                     throw new InvalidOperationException("Context cannot be null");

               binding.DeviceAddressSourceVariable = variable;
               binding.CanIncrementDeviceAddress = !string.IsNullOrEmpty(duplicateAddressInfo.defaultAddress);

               // Runs when the user enters a new address: the offset between the variable's
               // address and the entered one is recomputed and used to derive the address of the
               // next duplicate. An unparsable data type falls back to the enum's default value.
               void OnAddressChanged(object sender, AddressChangedEventArgs args)
               {
                  VariableTypes dataType = default;
                  args.VariableDataType.TryParseToEnum(out dataType);
                  int offset = -1;
                  DeviceAddressHelper.CalculateAddressOffset(
                     DeviceAddressOffsetParameters.CreateInstance(args.Equipment, args.Variable.DeviceAddress, args.DeviceAddress, 1,
                        dataType, DriverManagerInterface, args.Driver), out offset);
                  var address =
                     DeviceAddressHelper.GetNextDeviceAddress(DriverManagerInterface, args.Equipment, args.Variable.DeviceAddress,
                        dataType, offset, args.Driver, true);

                  // Update current selection
                  binding.NextDeviceAddress = args.DeviceAddress;
                  binding.DeviceAddressNextValue = address;
                  binding.BitOffset = offset;

                  // When the binding has child rows, their addresses are recomputed from the new
                  // parent address.
                  if (binding.Children.Count > 0)
                  {
                     UpdateChildAddressOnParentAddressChange(binding, args);
                  }
               }

               binding.DeviceAddressContext.AddressChanged -= OnAddressChanged;
               binding.DeviceAddressContext.AddressChanged += OnAddressChanged;

               // True only when the root replaced the bound member above; that member then gets
               // its own child row, showing where it lands once the root's address changes.
               if (!ReferenceEquals(variableWithDeviceAddress, variable))
               {
                  var childInfo = await GetNextDeviceAddressAsync(driver, equipment, variableWithDeviceAddress).ConfigureAwait(true);
                  var folderName = !string.IsNullOrEmpty(variableWithDeviceAddress.FolderName)
                     ? PropertyObjectExtensions.AppendObjectName(variableWithDeviceAddress.FolderName,
                        variableWithDeviceAddress.Name)
                     : variableWithDeviceAddress.Name;
                  // The child's address editor shows the default base address when there is one,
                  // otherwise its current address; it is made read-only because it is driven by
                  // the parent.
                  var childDeviceAddress = !string.IsNullOrEmpty(childInfo.defaultAddress)
                     ? childInfo.defaultAddress
                     : variableWithDeviceAddress.DeviceAddress;
                  var addressContext = GetDeviceAddressContext(variableWithDeviceAddress, childDeviceAddress);
                  addressContext.Context.IsEditable = false;
                  binding.AddChild(new VariableBindingInfo(binding.BindingType)
                  {
                     IsSelected = true,
                     SourceType = variableWithDeviceAddress.Source,
                     VariableDuplicateType = DuplicateType.VariableDeviceAddress,
                     DuplicateVariableName = folderName,
                     Value = variableWithDeviceAddress.DeviceAddress,
                     DeviceAddress = variableWithDeviceAddress.DeviceAddress,
                     DeviceAddressNextValue = childInfo.address,
                     NextDeviceAddress = childDeviceAddress,
                     DeviceAddressContext = addressContext,
                     Variable = variableWithDeviceAddress
                  });

                  // Lets expansion of this row be tracked in _expandedItems.
                  binding.PropertyChanged += Parent_PropertyChanged;
               }
            }
         }
      }

      /// <summary>
      /// Checks the last duplicate's address first and stops if it is out of range. It then asks
      /// the driver for the member addresses under the new parent address and moves each child row
      /// to its member's address; if a child's index is beyond the returned addresses, the parent
      /// gets an error and the update stops.
      /// </summary>
      private void UpdateChildAddressOnParentAddressChange(VariableBindingInfo binding, AddressChangedEventArgs args)
      {
         if (!ValidateDeviceAddressForLastElement(args.Variable, binding))
         {
            return;
         }

         var addressesForChildVariablesInTheBinding = GetChildVariableAddresses(binding, args.DeviceAddress);
         var childVariables = addressesForChildVariablesInTheBinding.variables;

         var childVariableRootAddresses = addressesForChildVariablesInTheBinding.rootAddresses;
         var childVariableTypes = addressesForChildVariablesInTheBinding.variableDataTypes;

         binding.ClearError();
         foreach (VariableBindingInfo e in binding.Children)
         {
            // Update specific child variable offsets
            var index = childVariables.IndexOf(e.Variable);
            var childVariable = e.Variable;

            if (index != -1)
            {
               if (index >= childVariableRootAddresses.Length)
               {
                  binding.SetError(DuplicateDeviceAddressOutOfRangeErrorMessage(childVariable.Name),
                     nameof(VariableBindingInfo.Increment));
                  return;
               }
               else
               {
                  var childAddress = childVariableRootAddresses[index];

                  int offset = -1;
                  DeviceAddressHelper.CalculateAddressOffset(
                     DeviceAddressOffsetParameters.CreateInstance(args.Equipment, e.DeviceAddress, childAddress, 1,
                        childVariableTypes[index], DriverManagerInterface, args.Driver)
                     , out offset);
                  
                  e.NextDeviceAddress = childAddress;
                  e.DeviceAddressNextValue = DeviceAddressHelper.GetNextDeviceAddress(DriverManagerInterface, args.Equipment, e.DeviceAddress,
                     childVariableTypes[index], offset, args.Driver, true);
                     e.DeviceAddressContext.DeviceAddress = childAddress;
               }
            }
         }
      }

      /// <summary>
      /// Computes the address of the last duplicate by moving the variable's address by BitOffset
      /// times the duplicate count; for example BitOffset 16 with 5 duplicates passes 80. An empty
      /// result means the range is exceeded, and the binding gets an error under Increment.
      /// </summary>
      internal bool ValidateDeviceAddressForLastElement(Variable selectedVariableKey, VariableBindingInfo binding)
      {
         var newDeviceAddress = DriverManagerInterface.CalculateAddress(binding.Equipment, selectedVariableKey.DeviceAddress,
            (uint)(binding.BitOffset * GetDuplicateCount()), binding.VariableDataType, binding.Driver);

         if (string.IsNullOrEmpty(newDeviceAddress))
         {
            binding.SetError(DuplicateDeviceAddressOutOfRangeErrorMessage(selectedVariableKey.Name),
               nameof(VariableBindingInfo.Increment));
            return false;
         }

         // For structured bindings the member addresses under the last address must also exist for
         // every child, or the binding gets an error.
         if (binding.Children.Any())
         {
            var childVariableAddresses = GetChildVariableAddresses(binding, newDeviceAddress);
            var childVariables = childVariableAddresses.variables;
            var childVariableRootAddresses = childVariableAddresses.rootAddresses;

            binding.ClearError();
            foreach (var e in binding.Children.Select(x => x.Variable).OfType<Variable>())
            {
               var index = childVariables.IndexOf(e);
               if (index != -1 && index >= childVariableRootAddresses.Length)
               {
                  binding.SetError(DuplicateDeviceAddressOutOfRangeErrorMessage(e.Name),
                     nameof(VariableBindingInfo.Increment));
                  return false;
               }
            }
         }

         return true;
      }

      /// <summary>
      /// Flattens the variable and all its descendants to the primitive ones, in enumeration order,
      /// and builds index-aligned arrays of their data types and sizes. The driver then returns one
      /// root address per member under the parent address. A member whose type cannot be parsed or
      /// whose Size is missing throws.
      /// </summary>
      internal (List<Variable> variables, string[] rootAddresses, VariableTypes[] variableDataTypes)
         GetChildVariableAddresses(VariableBindingInfo binding, string parentDeviceAddress)
      {
         // convert child variables to the root address to be a flat list
         var childVariables = binding.Variable.EnumerateSelfAndAllChildren()
            .OfType<Variable>()
            .Where(x => x.IsPrimitiveType)
            .ToList();

         var childVariableOffsets = new uint[childVariables.Count];
         var childVariableTypes = new VariableTypes[childVariables.Count];

         VariableTypes t = default;
         for (var i = 0; i < childVariables.Count; i++)
         {
            if (childVariables[i].DataType.TryParseToEnum(out t))
            {
               childVariableTypes[i] = t;
            }
            else
            {
               throw new InvalidOperationException(
                  "Type should be primitive type");
            }

            if (!childVariables[i].Size.HasValue)
            {
               throw new InvalidOperationException("Size cannot be null");
            }

            childVariableOffsets[i] = (uint)childVariables[i].Size.Value;
         }

         // The first member's type is passed separately as the leading type; with no primitive
         // members it is the enum default.
         var childVariableRootAddresses =
            DriverManagerInterface.GetAllMemberAddress(binding.Equipment, parentDeviceAddress,
               childVariableTypes.FirstOrDefault(), childVariableTypes, childVariableOffsets, binding.Driver);
         return (childVariables, childVariableRootAddresses, childVariableTypes);
      }

      /// <summary>
      /// The localized text is used as a format string with the variable name as argument 0.
      /// </summary>
      internal static string DuplicateDeviceAddressOutOfRangeErrorMessage(string name)
      {
         return string.Format(
            LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization",
               "ERROR_DEVICE_ADDRESS_OUT_OF_RANGE"), name);
      }

      /// <summary>
      /// Resolves the first primitive element type, then asks for a default base address sized to
      /// the variable. The offset is computed only when a base exists and otherwise stays -1, and
      /// the last flag passed on tells GetNextDeviceAddress whether a base was found. A variable
      /// without Size throws.
      /// </summary>
      private async Task<(string defaultAddress, string address, int offset, VariableTypes variableType)>
         GetNextDeviceAddressAsync(Driver driver, Equipment equipment, Variable variable)
      {
         // Get the base address
         var variableType = await DeviceAddressHelper.GetFirstPrimitiveElementTypeAsync(VariableService, variable.DataType).ConfigureAwait(true);
         if (!variable.Size.HasValue)
         {
            throw new InvalidOperationException("Size cannot be null");
         }

         string defaultAddress = DeviceAddressHelper.GetDefaultBaseAddress(variable.Size.Value,
            variable.DeviceAddress, variableType, equipment, DriverManagerInterface, driver);
         int offset = -1;
         if (!string.IsNullOrEmpty(defaultAddress))
         {
            DeviceAddressHelper.CalculateAddressOffset(DeviceAddressOffsetParameters.CreateInstance(equipment, variable.DeviceAddress,
               defaultAddress, 1, variableType, DriverManagerInterface, driver), out offset);
         }

         string address =
            DeviceAddressHelper.GetNextDeviceAddress(DriverManagerInterface, equipment, variable.DeviceAddress, variableType,
               offset, driver, !string.IsNullOrEmpty(defaultAddress));
         return (defaultAddress, address, offset, variableType);
      }

      /// <summary>
      /// Variables that have a RootParentId are swapped for the instance with the same id inside
      /// their root's full hierarchy, so their Parent chain is populated for GetSelfOrRootParent.
      /// Variables without a root parent are returned as they are, and the input order is kept.
      /// </summary>
      private async IAsyncEnumerable<Variable> GetVariablesWithParentFilled(IList<Variable> variables)
      {
         // Create a map of RootParentId to all the targets in the hierarchy.
         var rootIds = variables.Where(x => x.RootParentId != null).Select(x => x.RootParentId.Value).ToHashSet();
         IDictionary<Guid, Variable> rootGraph = null;
         if (rootIds.Count > 0)
         {
            var rootsWithHierarchy =
               VariableService.GetByFilterAsync<Variable>(x => rootIds.Contains(x.UniqueId), new GetOptions { IncludeChildren = true });

            var rootGraphList = await rootsWithHierarchy.ToListAsync().ConfigureAwait(true);
            // Every node of each loaded root hierarchy is indexed by id, so a variable can be
            // found at any depth.
            rootGraph = rootGraphList
               .SelectMany(x => x.EnumerateSelfAndAllChildren())
               .OfType<Variable>()
               .ToDictionary(x => x.UniqueId, x => x);
         }

         // Observe: Replace all the targets with the complete parent graph
         foreach (Variable variable in variables)
         {
            yield return variable.RootParentId != null && rootGraph != null
               ? rootGraph[variable.UniqueId]
               : variable;
         }
      }

      /// <summary>
      /// Builds the standard property editor for the variable's DeviceAddress property, using the
      /// definitions for its type and subtype and the variable-specific editor provider, then sets
      /// its value to the given address. Null is returned when the property is missing or the
      /// editor is not a DeviceAddressPropertyEditorItem.
      /// </summary>
      private DeviceAddressPropertyEditorItem GetDeviceAddressContext(Variable variable, string deviceAddress)
      {
         var definitions = _serviceClientFactory.GetInstance<IPropertyDefinitionStore>()
            .GetPropertyDefinitions(variable.Type, variable.SubType, StoreInfo);
         var addressProp = variable.GetProperty("DeviceAddress");
         if (addressProp is null)
         {
            return null;
         }

         var options = new PropertyItemBuildOptions(StoreInfo, null, definitions)
         {
            CustomEditorProvider = _variablePropertyEditorProvider,
         };

         var editor = _propertyEditorBuilder.BuildEditor(variable, addressProp, options) as DeviceAddressPropertyEditorItem;
         if (editor != null)
         {
            editor.Context.Value = deviceAddress;
         }

         return editor;
      }

      private void InitBindingsImpl(List<VariableBindingInfo> availableBindingInfos, PropertyObject propertyObject,
         Dictionary<string, VariableBindingInfo> bindingTargets)
      {
         // Bound properties whose binding cannot be incremented are ignored; one
         // VariableBindingInfo is shared by every property with the same binding text.
         foreach (var (prop, bindingValue) in propertyObject.EnumerateAllBoundProperties())
         {
            if (DuplicateBaseHelper.IsBindingIncrementSupported(bindingValue))
            {
               // create the duplicate next source information
               if (!bindingTargets.TryGetValue(bindingValue.BindingText, out var bindInfo))
               {
                  // only need to remove the parent path if the initial root include element of folder hierarchy
                  int parentPathLength = 0;
                  var rootVarName = bindingValue.BindingText.Split('.').First();
                  if (rootVarName.StartsWith("$"))
                  {
                     parentPathLength = rootVarName.Length + 1;
                  }

                  if (bindingValue.BindingType == BindingType.Variable)
                  {
                     parentPathLength = AllFolders.ContainsKey(rootVarName) ? rootVarName.Length + 1 : 0;
                  }

                  var increment = new IncrementExpression(bindingValue.BindingText, parentPathLength,
                     bindingValue.BindingType.ToString());

                  // targetName is empty, so Value is just the original binding text, which
                  // PrepareBindingTexts later parses for the variable name.
                  var targetName = string.Empty;
                  bindInfo =
                     new VariableBindingInfo(bindingValue.BindingType)
                     {
                        IsSelected = true,
                        SourceType = "Internal",
                        Value = $"{targetName}{bindingValue.BindingText}",
                        NextValue = VariableBindingInfo.GetNextSources(increment),
                        Increment = increment,
                        BindingSourceId = bindingValue.BindingSources?.FirstOrDefault()?.ObjectId,
                     };

                  availableBindingInfos.Add(bindInfo);
                  bindingTargets[bindingValue.BindingText] = bindInfo;
               }

               // For an undefined binding the object name is the binding text up to its last dot,
               // and the list count becomes the entry's index.
               if (bindingValue.IsUndefined)
               {
                  bindInfo.UndefinedBindingSources.Add(new UndefinedSourceInfo(new BindingSource
                  {
                     ObjectFullName = bindingValue.BindingText.Substring(0,
                        bindingValue.BindingText.LastIndexOf('.')),
                     PropertyFullName = prop,
                  }, bindInfo.UndefinedBindingSources.Count));
               }

               // Each bound property is recorded as a target, together with its full name built
               // from the object's folder-qualified name and the property name.
               bindInfo.AddBindingTarget(propertyObject, prop,
                  PropertyObjectExtensions.CombineNames(GetFullName(propertyObject), prop));
            }
         }

         // Recursion lets child objects and members add their bindings to the same shared map and
         // list.
         propertyObject.Children.ForEach(v => InitBindingsImpl(availableBindingInfos, v, bindingTargets));
      }

      private string GetFullName(PropertyObject propertyObject)
      {
         // Only variables in a root folder get a folder prefix, since AllFoldersById holds root
         // folders only; every other object uses its plain Name.
         if (propertyObject is Variable var && var.FolderId.HasValue &&
             AllFoldersById.TryGetValue(var.FolderId.Value, out VariableFolder folder))
         {
            return PropertyObjectExtensions.CombineObjectNames(folder.Name, var.Name);
         }

         return propertyObject.Name;
      }

      internal async Task<string> GetSummaryAsync()
      {
         // If no copies exist yet they are created first, so the summary reflects the current
         // settings even when the user skips the preview.
         if (IsScreen)
         {
            if (SourceToObjectsToAddMap.Count == 0)
            {
               await CreateScreenDuplicateObjects().ConfigureAwait(true);
            }

            var screenString =
               LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                  "TXT_DUPLICATE_SUMMARY");
            int variableCount = 0;
            int screenObjectsCount = 0;
            // Screen copies count themselves plus all descendants; generated variables count their
            // leaf members.
            foreach (var variable in SourceToObjectsToAddMap.Values.SelectMany(po => po))
            {
               if (variable is Variable varBase)
               {
                  variableCount += GetVariableCount(varBase);
               }
               else if (variable is GraphicObject screenObject)
               {
                  screenObjectsCount += screenObject.EnumerateSelfAndAllChildren().Count();
               }
            }

            return string.Format(screenString, screenObjectsCount, variableCount);
         }
         else
         {
            if (SourceToObjectsToAddMap.Count == 0)
            {
               await CreateVariableDuplicateObjects().ConfigureAwait(true);
            }

            var variableString =
               LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                  "TXT_DUPLICATE_VARIABLE_COUNT");
            // Variable mode counts only leaf members of the copies, so a structure with three
            // members counts as 3.
            int nofVariables = GetItemCount(SourceToObjectsToAddMap.Values.SelectMany(v => v).OfType<Variable>());
            return string.Format(variableString, nofVariables);
         }
      }

      private static int GetItemCount(IEnumerable<Variable> variables)
      {
         // Counts leaves recursively: a structure with two plain members and one four-element
         // array gives 2+4=6. Only Variable children are followed, so a variable whose children
         // are all of other types counts 0.
         return variables.Sum(v => v.Children.Count == 0 ? 1 : GetItemCount(v.Children.OfType<Variable>()));
      }

      private static int GetVariableCount(Variable variable)
      {
         return variable.Children.Count == 0 ? 1 : GetItemCount(variable.Children.OfType<Variable>());
      }

      public static string GetVariableNameFromBindingText([NotNull] string bindingText)
      {
         if (bindingText == null)
         {
            throw new ArgumentNullException(nameof(bindingText));
         }

         // The local variable key is removed wherever it appears, then everything from the last
         // dot on is cut: Tank.Level.Value gives Tank.Level, and text without a dot is returned
         // whole.
         var target = bindingText.Replace(BindingConstants.LocalVariableKey, string.Empty);
         var index = target.LastIndexOf('.');
         if (index != -1)
         {
            return target.Substring(0, index);
         }

         return target;
      }

      /// <summary>
      /// Matches children by the index suffix starting at the first '[': for Arr[3] the child whose
      /// name ends in [3] is returned, or null if none does.
      /// </summary>
      private static LocalVariable GetChildMatchingTheIndex(LocalVariable parent, string srcChildVarName)
      {
         // [index] is supposed to be at the end anyway
         var indexName = srcChildVarName.Substring(srcChildVarName.IndexOf('['));
         return parent.Children.OfType<LocalVariable>().FirstOrDefault(c => c.Name.EndsWith(indexName, StringComparison.Ordinal));
      }

      /// <summary>
      /// Null input counts as valid. Otherwise the errors and device-address map are reset and the
      /// incremented texts are written into the copies. The named variables are then loaded or
      /// created, and the result is false only when a binding has errors; warnings in ErrorItems do
      /// not affect it.
      /// </summary>
      internal async Task<bool> ValidateBindings(IList<VariableBindingInfo> availableBindings)
      {
         if (availableBindings == null)
         {
            return true;
         }

         ErrorItems = new HashSet<DuplicateErrorItem>();
         DeviceAddressVariablesToAdd = new Dictionary<Variable, IList<Variable>>();

         availableBindings.ForEach((b) => { b.ClearError(); });

         var helperItems = PrepareBindingTexts(availableBindings, out ISet<string> localVariableNames, out ISet<string> variableNames);
         IDictionary<string, Variable> availableLocalVariables =
            await GetAllLocalVariablesInCurrentContextAsync(helperItems, localVariableNames).ConfigureAwait(true);
         IDictionary<string, Variable> availableVariables =
            await GetAllVariablesInCurrentContextAsync(helperItems, variableNames).ConfigureAwait(true);

         ValidateLocalVariableBindings(availableBindings, availableLocalVariables, availableVariables, helperItems);

         return !availableBindings.Any(b => b.HasErrors);
      }

      /// <summary>
      /// For every selected binding and each duplicate i, NextString(i+1) gives the text for
      /// duplicate i+1 and writes it into that copy's target. The original variable name from each
      /// binding's Value is collected into the set for its binding type.
      /// </summary>
      private IList<VariableBindingInfoHelper> PrepareBindingTexts(IList<VariableBindingInfo> availableBindings,
         out ISet<string> bindingSourceLocalVarNames,
         out ISet<string> bindingSourceVarNames)
      {
         var helperItems = new List<VariableBindingInfoHelper>();

         bindingSourceLocalVarNames = new HashSet<string>();
         bindingSourceVarNames = new HashSet<string>();

         // Recomputes the mode-dependent duplicate count rather than calling GetDuplicateCount;
         // both give the same value.
         var actualDuplicateCount = IsScreen ? ObjectPositionInfo.GetActualDuplicateCount() : NumberOfDuplicates;

         foreach (var bindInfo in availableBindings.Where(b => b.IsSelected))
         {
            for (var i = 0; i < actualDuplicateCount; i++)
            {
               var bindText = bindInfo.Increment.NextString((uint)(i + 1));

               // prepare the helper items
               PrepareHelperItems(bindInfo, i, bindText, helperItems);
            }

            // get the local and global variable names mentioned in the current binding
            switch (bindInfo.BindingType)
            {
               case BindingType.Variable:
                  bindingSourceVarNames.Add(GetVariableNameFromBindingText(bindInfo.Value));
                  break;
               case BindingType.LocalVariable:
                  bindingSourceLocalVarNames.Add(GetVariableNameFromBindingText(bindInfo.Value));
                  break;
            }
         }

         return helperItems;
      }

      private void PrepareHelperItems(VariableBindingInfo bindInfo, int i, string bindText,
         List<VariableBindingInfoHelper> helperItems)
      {
         // Each target of the binding is mapped to its copy for duplicate i; targets that are
         // neither local variables nor graphic objects are ignored.
         foreach (var (target, targetPropName) in bindInfo.TargetVarList)
         {
            switch (target)
            {
               case LocalVariable origVariableToBind:
               {
                  // A local variable member is found through its parent's copy, matched by index
                  // suffix; a top-level variable is taken from its own copy list.
                  var srcParentCopy = target.Parent as LocalVariable;
                  var srcCopy = srcParentCopy != null
                     ? GetChildMatchingTheIndex(
                        (SourceToObjectsToAddMap[srcParentCopy][i] as LocalVariable),
                        target.Name)
                     : SourceToObjectsToAddMap[origVariableToBind][i] as LocalVariable;

                  // A copy whose value is not a binding has nothing to rewrite and produces no
                  // helper item.
                  if (!(srcCopy?.Value is BindingValue bindingValue))
                  {
                     continue;
                  }

                  // The copy's BindingValue is changed in place, so the new text is already in the
                  // object that will be added.
                  bindingValue.BindingText = bindText;
                  helperItems.Add(new VariableBindingInfoHelper(bindInfo, bindText, origVariableToBind, srcCopy));
                  break;
               }
               case GraphicObject:
               {
                  var copiedTarget = GetMatchingGraphicObject(target, i);
                  var bindingValue = copiedTarget.GetValue(targetPropName) as BindingValue;
                  if (bindingValue == null)
                  {
                     // A graphic copy whose target property is not a binding throws, because the
                     // source property was bound when the binding was collected.
                     throw new InvalidOperationException("Binding Value is expected for " + targetPropName);
                  }

                  bindingValue.BindingText = bindText;
                  helperItems.Add(new VariableBindingInfoHelper(bindInfo, bindText, target, copiedTarget));
                  break;
               }
            }
         }
      }

      /// <summary>
      /// Uses the target's own copy when it was a selected source; otherwise it walks up to the
      /// nearest selected ancestor and finds the matching object in that ancestor's copy for
      /// duplicate i by name. Null is returned when no ancestor was copied.
      /// </summary>
      private PropertyObject GetMatchingGraphicObject(PropertyObject target, int i)
      {
         if (SourceToObjectsToAddMap.TryGetValue(target, out IList<PropertyObject> source))
         {
            return source[i];
         }


         var parent = target.Parent;
         while (parent != null)
         {
            if (SourceToObjectsToAddMap.TryGetValue(parent, out source))
            {
               return GetMatchingCopyByName(parent.Children, source[i].Children, target.Name);
            }

            parent = parent.Parent;
         }

         return null;
      }

      /// <summary>
      /// Compares the original and copied child lists position by position and needs equal,
      /// non-empty lists. A name match at this level wins; otherwise each pair of children is
      /// searched depth-first, and the first match is returned.
      /// </summary>
      private static PropertyObject GetMatchingCopyByName(IList<PropertyObject> original,
         IList<PropertyObject> copy, string targetName)
      {
         if (original.Count == 0 || copy.Count == 0 || (original.Count != copy.Count))
         {
            return null;
         }

         // looping through all the objects at once instead of passing through each level.
         // Because not all the Duplicate objects use the same parent structure as the originals.
         var index = original.IndexOf(x => x.Name == targetName);
         if (index != -1)
         {
            return copy[index];
         }

         for (int i = 0; i < original.Count; i++)
         {
            //check for the matching children in each child.
            var match = GetMatchingCopyByName(original[i].Children, copy[i].Children, targetName);
            if (match != null)
            {
               return match;
            }
         }

         return null;
      }

      private async Task<IDictionary<string, Variable>> GetAllLocalVariablesInCurrentContextAsync(
         IList<VariableBindingInfoHelper> helperItems, ISet<string> bindingSourceLocalVarNames)
      {
         // Local variable copies already made count as available, so bindings to them need no
         // store lookup.
         var availableVarList = SourceToObjectsToAddMap.Values.SelectMany(v => v).OfType<LocalVariable>()
            .ToList();

         // The new source names from the helper items are added to the original names, so both
         // sides of each binding are resolved.
         bindingSourceLocalVarNames.AddRange(
            helperItems.Where(x => x.BindingInfo.BindingType == BindingType.LocalVariable)
               .Select(t => t.NewBindingSourceVarFullName));
         var newVariablesToCreate =
            bindingSourceLocalVarNames.Except(availableVarList.Select(v => v.Name)).ToList();

         if (newVariablesToCreate.Count > 0)
         {
            // Member names are reduced to their parent (Motor.Speed to Motor, Arr[2] to Arr),
            // because the store is queried for whole variables with their children.
            var parentNames = newVariablesToCreate.ToHashedSet();
            newVariablesToCreate.ForEach(f =>
            {
               if (IsChildElement(f, true, out var parentVariableFullName))
               {
                  parentNames.RemoveWhere(x => x == f);
                  parentNames.Add(parentVariableFullName);
               }
            });

            var variables =
               LocalVariableService.GetByFilterAsync<LocalVariable>(v => parentNames.Contains(v.Name),
                  new GetOptions { IncludeChildren = true });
            var extraVariables = await variables.ToListAsync().ConfigureAwait(true);
            availableVarList.AddRange(extraVariables);
         }

         // The result holds the copies and the fetched variables together, keyed by Name.
         return availableVarList.ToDictionary(v => v.Name, v => v as Variable);
      }

      private async Task<IDictionary<string, Variable>> GetAllVariablesInCurrentContextAsync(
         IList<VariableBindingInfoHelper> helperItems, ISet<string> bindingSourceLocalVarNames)
      {
         // Global copies are used only to drop names that already exist among them before the
         // store is queried.
         var availableVarList = SourceToObjectsToAddMap.Values.SelectMany(v => v).OfType<Variable>().ToList();

         bindingSourceLocalVarNames.AddRange(
            helperItems.Where(x => x.BindingInfo.BindingType == BindingType.Variable)
               .Select(t => t.NewBindingSourceVarFullName));
         var newVariablesToCreate =
            bindingSourceLocalVarNames.Except(availableVarList.Select(v => v.Name)).ToList();

         Dictionary<string, Variable> missingVariables = new Dictionary<string, Variable>();

         if (newVariablesToCreate.Count > 0)
         {
            var parentNames = newVariablesToCreate.ToHashedSet();
            newVariablesToCreate.ForEach(f =>
            {
               // Parent names for globals keep their root folder prefix, which matches the
               // FullName the store is queried by.
               if (IsChildElement(f, false, out var parentVariableFullName))
               {
                  parentNames.RemoveWhere(x => x == f);
                  parentNames.Add(parentVariableFullName);
               }
            });

            var missing = VariableService.GetByFilterAsync<Variable>(x => parentNames.Contains(x.FullName),
               new GetOptions { IncludeChildren = true });

            var missingVariableList = await missing.ToListAsync().ConfigureAwait(true);
            missingVariables =
               missingVariableList.ToDictionary(x => x.FullName, x => x);
         }

         // Only the variables fetched from the store are returned, keyed by FullName.
         return missingVariables;
      }

      /// <summary>
      /// Finds the parent part of a member name: the text before the first '.' or '[' after any
      /// root folder prefix. With folder Plant, Plant.Motor.Speed gives Plant.Motor, Plant.Motor is
      /// not a member, and Plant alone returns false. Local names are never treated as having a
      /// folder, so Arr[2] gives Arr.
      /// </summary>
      private bool IsChildElement(string variableFullName, bool isLocalVariable, out string parentVariableFullName)
      {
         parentVariableFullName = null;
         int leadingParentPath = 0;
         if (!isLocalVariable)
         {
            var rootVarName = variableFullName.Split('.').First();
            if (AllFolders.ContainsKey(rootVarName))
            {
               leadingParentPath = rootVarName.Length + 1;
            }
         }
         if (leadingParentPath > variableFullName.Length)
         {
            return false;
         }

         var index = variableFullName.IndexOfAny(new[] { '.', '[' }, leadingParentPath);
         if (index == -1)
         {
            return false;
         }

         parentVariableFullName = variableFullName.Substring(0, index);
         return true;
      }

      /// <summary>
      /// Variable name is eventually all the text until the root parent then extract the root parent name only
      /// e.g. Folder.Struct.Member23 if the Struct.Member23 is available create a new one and rename it to Folder.Struct.Member23
      /// </summary>
      private string GetVariableNameFromFullName(string fullName, bool isLocalVariable)
      {
         // Only global names lose a leading root folder segment: with folder Plant, Plant.Motor
         // becomes Motor, while local names and names whose first segment is not a folder are
         // returned unchanged.
         if (!isLocalVariable)
         {
            var strings = fullName.Split('.');
            if (strings.Length > 1)
            {
               var rootVarName = strings[0];
               if (AllFolders.ContainsKey(rootVarName))
               {
                  return fullName.Substring(rootVarName.Length+1);
               }
            }
         }
         return fullName;
      }

      private void ValidateLocalVariableBindings(IList<VariableBindingInfo> availableBindings,
         IDictionary<string, Variable> availableLocalVariables,
         IDictionary<string, Variable> availableVariables, IList<VariableBindingInfoHelper> helperItems)
      {
         // Each binding gets its own set of generated names per binding type, so overlaps between
         // bindings can be found afterwards.
         IDictionary<VariableBindingInfo, HashSet<string>> localDuplicateCompareMap =
            availableBindings.Where(x => x.BindingType == BindingType.LocalVariable)
               .ToDictionary(x => x, _ => new HashSet<string>());

         IDictionary<VariableBindingInfo, HashSet<string>> duplicateCompareMap =
            availableBindings.Where(x => x.BindingType == BindingType.Variable)
               .ToDictionary(x => x, _ => new HashSet<string>());

         foreach (var tempItem in helperItems)
         {
            switch (tempItem.BindingInfo.BindingType)
            {
               case BindingType.LocalVariable:
               {
                  ValidateVariables(tempItem, availableLocalVariables, localDuplicateCompareMap, out _);
                  break;
               }
               case BindingType.Variable:
               {
                  ValidateVariables(tempItem, availableVariables, duplicateCompareMap, out var newVariable);

                  // A global variable newly created for a device-address binding takes the Source
                  // of the device-address source variable and is recorded as one of its
                  // duplicates.
                  if (newVariable is Variable dv
                      && tempItem.BindingInfo.DeviceAddressContext != null)
                  {
                     var deviceAddressChild = tempItem.BindingInfo.DeviceAddressSourceVariable;
                     dv.Source = deviceAddressChild.Source;
                     AddToDeviceAddressVariables(deviceAddressChild, dv);
                  }

                  break;
               }
            }
         }

         // The same-source check is done only for global variable bindings.
         CheckForDuplicateSameSourceErrorMessage(duplicateCompareMap);
      }

      /// <summary>
      /// A binding is flagged when any name it generated was also generated by another binding. For
      /// example, {Tank2, Tank3} and {Tank3, Tank4} share Tank3, so both bindings get the error; a
      /// binding with an empty set is never flagged.
      /// </summary>
      private static void CheckForDuplicateSameSourceErrorMessage(
         IDictionary<VariableBindingInfo, HashSet<string>> bindingGeneratedVariables)
      {
         foreach (var item in bindingGeneratedVariables)
         {
            if (item.Value.Any() && bindingGeneratedVariables.Where(x => x.Key != item.Key)
                   .SelectMany(x => x.Value).Intersect(item.Value).Any())
            {
               item.Key.SetError(DuplicateSameSourceErrorMessage(),
                  nameof(VariableBindingInfo.Increment));
            }
         }
      }

      private void ValidateVariables(VariableBindingInfoHelper tempItem,
         IDictionary<string, Variable> variableBases,
         IDictionary<VariableBindingInfo, HashSet<string>> bindingGeneratedVariableBase,
         out Variable newVariable)
      {
         newVariable = null;
         // The new source is checked only when the original one resolved; otherwise a warning has
         // been added and newVariable stays null.
         if (!ValidateOriginalBindingSource(variableBases, tempItem, out var orgBindSource))
         {
            return;
         }

         ValidateNewBindingSource(tempItem, orgBindSource, ref variableBases, ref bindingGeneratedVariableBase, out newVariable);
      }

      private bool ValidateOriginalBindingSource(IDictionary<string, Variable> availableVariables,
         VariableBindingInfoHelper tempItem, out Variable orgBindSource)
      {
         // The original name comes from the increment text. For a member the parent must be
         // available and contain a child with that full name; missing pieces add a warning, not a
         // binding error.
         var srcVarName = GetVariableNameFromBindingText(tempItem.BindingInfo.Increment.Text);
         orgBindSource = null;
         if (IsChildElement(srcVarName, tempItem.BindingInfo.BindingType == BindingType.LocalVariable, out var parentVarName))
         {
            if (!availableVariables.TryGetValue(parentVarName, out orgBindSource))
            {
               ErrorItems.Add(new DuplicateErrorItem(DuplicateErrorTypes.Warning,
                  DuplicateUndefinedErrorMessage(tempItem)));
               return false;
            }

            var childVar = GetMatchingChild(orgBindSource, srcVarName);
            if (childVar == null)
            {
               ErrorItems.Add(new DuplicateErrorItem(DuplicateErrorTypes.Warning,
                  DuplicateUndefinedErrorMessage(tempItem)));
               return false;
            }
         }
         else if (!availableVariables.TryGetValue(srcVarName, out orgBindSource))
         {
            ErrorItems.Add(new DuplicateErrorItem(DuplicateErrorTypes.Warning,
               DuplicateUndefinedErrorMessage(tempItem)));
            return false;
         }

         return true;
      }

      private void ValidateNewBindingSource(VariableBindingInfoHelper tempItem, Variable orgBindSource,
         ref IDictionary<string, Variable> availableVariables,
         ref IDictionary<VariableBindingInfo, HashSet<string>> bindingGeneratedVariables, out Variable newVariable)
      {
         newVariable = null;
         bool isLocalVariable = orgBindSource is LocalVariable;
         // For a member the lookup and any copy use the parent name, so the whole structure is
         // created once and its member is then looked up.
         var isChildElement = IsChildElement(tempItem.NewBindingSourceVarFullName, isLocalVariable, out var parentVarName);
         var trgtVarName = isChildElement ? parentVarName : tempItem.NewBindingSourceVarFullName;

         if (!availableVariables.TryGetValue(trgtVarName, out Variable variable))
         {
            // Symbol variables are never created; the method returns before the child and type
            // checks, so such bindings get no error or warning.
            if (orgBindSource is Variable { IsSymbolVariable: true })
            {
               // do not create symbol variables
               return;
            }

            // The copy is named without its folder prefix and is attached to the source item whose
            // full name matches the target's root, so it is added along with that item's copies.
            variable = CreateCopy(orgBindSource, GetVariableNameFromFullName(trgtVarName, isLocalVariable));
            var targetFullName = GetFullName(tempItem.Target is Variable vb ? GetSelfOrRootParent(vb) : tempItem.Target);

            if (tempItem.Target is GraphicObject)
            {
               // For graphic targets the owner is found by Name among the sources and all their
               // descendants.
               var matchingTarget = SourceItems.SelectMany(x => x.EnumerateSelfAndAllChildren())
                  .FirstOrDefault(x => x.Name == targetFullName);
               AddBindingGeneratedVariable(matchingTarget, variable);
            }
            else
            {
               var target = SourceItems.First(x => GetFullName(x) == targetFullName);
               AddBindingGeneratedVariable(target, variable);
            }

            var fullName = GetFullName(variable);
            // Registering the new variable in the dictionary lets later duplicates that name it
            // reuse it instead of creating another copy.
            availableVariables.Add(fullName, variable);
            bindingGeneratedVariables[tempItem.BindingInfo].Add(fullName);
            newVariable = variable;
         }
         else if (bindingGeneratedVariables.Values.SelectMany(x => x).ToHashedSet().Contains(trgtVarName))
         {
            // add the export var name at the bindingInfo to compare to detect wrong duplicate mapping later
            bindingGeneratedVariables[tempItem.BindingInfo].Add(trgtVarName);
         }

         // A member binding must find its member inside the resolved variable; if it cannot, the
         // binding gets an error and no type check is done.
         var exportBindVariable = isChildElement ? GetMatchingChild(variable, tempItem.NewBindingSourceVarFullName) : variable;
         if (exportBindVariable == null)
         {
            tempItem.BindingInfo.SetError(DuplicateChildNotFoundErrorMessage(),
               nameof(VariableBindingInfo.Increment));
            return;
         }

         // A type mismatch only adds a warning; validation can still succeed.
         if (HasDataTypeMismatch(exportBindVariable, tempItem.TargetCopy))
         {
            ErrorItems.Add(new DuplicateErrorItem(DuplicateErrorTypes.Warning,
               DuplicateTypeMismatchErrorMessage(tempItem)));
         }
      }

      /// <summary>
      /// Records the variable both as a copy to create under its source and as a generated binding
      /// variable.
      /// </summary>
      public void AddBindingGeneratedVariable(PropertyObject src, Variable copy)
      {
         AddItemToObjectToCreate(src, copy);
         AddToCopy(_extraBindingVariablesToAdd, src, copy);
      }

      /// <summary>
      /// Renames the copy and rewrites its members' name prefixes to the new name; a factory result
      /// that is not a Variable throws.
      /// </summary>
      public Variable CreateCopy(Variable source, string newName)
      {
         var copy = _propertyObjectFactory.CreateCopy(source) as Variable;
         if (copy != null)
         {
            copy.Name = newName;
            ReplaceParentNameInChildren(copy.Children, newName);
         }
         else
         {
            throw new InvalidOperationException("Expecting object of type " + nameof(Variable));
         }

         return copy;
      }

      /// <summary>
      /// The prefix length is taken from the first child's first '.' or '[' and reused for its
      /// siblings, and grandchildren get the same new prefix. With new name Motor2, children
      /// Motor.Speed and Motor.Cfg.Gain become Motor2.Speed and Motor2.Cfg.Gain, so siblings need
      /// equal prefix lengths.
      /// </summary>
      private static void ReplaceParentNameInChildren(IEnumerable<PropertyObject> children, string newParentName)
      {
         if (children == null)
         {
            return;
         }

         int? index = null;
         foreach (PropertyObject po in children)
         {
            index ??= po.Name.IndexOfAny(new[] { '.', '[' });
            po.Name = newParentName + po.Name.Substring(index.Value);
            ReplaceParentNameInChildren(po.Children, newParentName);
         }
      }

      /// <summary>
      /// Walks Parent links while they are Variables and returns the topmost one, or the variable
      /// itself when it has no Variable parent.
      /// </summary>
      internal static Variable GetSelfOrRootParent(Variable variable)
      {
         if (variable.Parent is Variable parent)
         {
            return GetSelfOrRootParent(parent);
         }

         return variable;
      }

      /// <summary>
      /// Searches depth-first, comparing GetFullName of each descendant with the given name, so
      /// members in a root folder must be given folder-qualified.
      /// </summary>
      private Variable GetMatchingChild(Variable parent, string childFullName)
      {
         foreach (var variableBase in parent.Children.OfType<Variable>())
         {
            if (GetFullName(variableBase) == childFullName)
            {
               return variableBase;
            }

            var matchingChild = GetMatchingChild(variableBase, childFullName);
            if (matchingChild != null)
            {
               return matchingChild;
            }
         }

         return null;
      }

      /// <summary>
      /// Non-variables never count as a mismatch; for variables, differing data types or an array
      /// on either side counts.
      /// </summary>
      private static bool HasDataTypeMismatch(PropertyObject srcPropObject, PropertyObject targetPropObject)
      {
         if (!(srcPropObject is Variable p) || !(targetPropObject is Variable t))
         {
            return false;
         }

         return p.DataType != t.DataType || p.IsArray || t.IsArray;
      }

      private static string DuplicateTypeMismatchErrorMessage(VariableBindingInfoHelper temp)
      {
         // Format argument 0 is the new binding text and argument 1 the original increment text.
         return string.Format(LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
            "WARNING_DUPLICATE_MISMATCH"), temp.NewBindingText, temp.BindingInfo.Increment.Text);
      }

      private static string DuplicateUndefinedErrorMessage(VariableBindingInfoHelper tempItem)
      {
         return string.Format(LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
            "WARNING_DUPLICATE_UNDEFINED"), tempItem.BindingInfo.Increment.Text);
      }

      private static string DuplicateChildNotFoundErrorMessage()
      {
         return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
            "ERROR_DUPLICATE_CHILD_NOT_FOUND");
      }

      private static string DuplicateSameSourceErrorMessage()
      {
         return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization",
            "ERROR_DUPLICATE_SAME_NEXT_SOURCE");
      }

      /// <summary>
      /// Builds the flat list shown by the tree view. Bindings whose variable has a parent are
      /// grouped under a new row for the root variable, and they appear in the list only while that
      /// root is in _expandedItems. Other bindings are listed directly, followed by their children
      /// when expanded.
      /// </summary>
      internal IList<VariableBindingInfo> GetHierarchicalBindings()
      {
         if (AvailableBindings == null)
         {
            return Array.Empty<VariableBindingInfo>();
         }

         Dictionary<Variable, VariableBindingInfo> bindingInfoByLocalVar =
            new Dictionary<Variable, VariableBindingInfo>();
         List<VariableBindingInfo> finalBindingList = new List<VariableBindingInfo>();
         foreach (var bindingItem in AvailableBindings)
         {
            if (bindingItem.Variable?.Parent is Variable par)
            {
               Variable parentVar = GetSelfOrRootParent(par);
               var isExpanded = _expandedItems.Contains(parentVar);
               // Group rows are built anew on each call and subscribed to expansion changes; the
               // saved expansion state comes from _expandedItems.
               if (!bindingInfoByLocalVar.TryGetValue(parentVar, out var parentBindInfo))
               {
                  parentBindInfo =
                     new VariableBindingInfo(bindingItem.BindingType)
                     {
                        IsExpanded = isExpanded,
                        IsSelected = true,
                        SourceType = "Internal",
                     };

                  parentBindInfo.Variable = parentVar;
                  parentBindInfo.DuplicateVariableName = GetFullName(parentVar);
                  parentBindInfo.PropertyChanged += Parent_PropertyChanged;

                  bindingInfoByLocalVar[parentVar] = parentBindInfo;
                  finalBindingList.Add(parentBindInfo);
               }

               // Parent expansion state
               if (isExpanded)
               {
                  finalBindingList.Add(bindingItem);
               }

               parentBindInfo.AddChild(bindingItem);
            }
            else
            {
               finalBindingList.Add(bindingItem);
               if (bindingItem.IsExpanded)
               {
                  finalBindingList.AddRange(bindingItem.Children.Cast<VariableBindingInfo>());
               }
            }
         }
         return finalBindingList;
      }

      /// <summary>
      /// Keeps _expandedItems in step with a row's IsExpanded and then raises IsExpanded on this
      /// context, so the hierarchical list can be rebuilt with the new state.
      /// </summary>
      private void Parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         VariableBindingInfo bindingInfo = (VariableBindingInfo)sender;
         if (e.PropertyName == nameof(VariableBindingInfo.IsExpanded))
         {
            if (bindingInfo.IsExpanded)
            {
               _expandedItems.Add(bindingInfo.Variable);
            }
            else
            {
               _expandedItems.Remove(bindingInfo.Variable);
            }
            OnPropertyChanged(nameof(VariableBindingInfo.IsExpanded));
         }
      }
   }
}
