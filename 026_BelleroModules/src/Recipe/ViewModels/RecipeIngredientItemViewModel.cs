/*
 * Wraps one recipe ingredient for an editable grid row and keeps the ingredient, its per-recipe
 * values and the shared undo/redo stack in step. Each editable setter does nothing while the
 * static grid-refresh flag is set. Otherwise it pushes an undoable command holding the old value,
 * writes the model and raises change notification. RecipeValues holds one RecipeValueViewModel per
 * recipe; the constructor builds it through LoadValues, and later LoadValues calls add, update or
 * remove single entries by recipe ID. Value is changed by binding the ingredient's "Value"
 * property to a variable, picked from the Variables list or from a property selector dialog. A
 * weak handler on the model's cancelable property event blocks names already used in the same
 * family and group, and CleanUp removes that handler before dropping the model.
 */
using System;
using NameValidationHelper = Bellero.DomainLayer.Helpers.NameValidationHelper;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Modules.Recipe.RecipeUndoableCommands;
using Bellero.Modules.Recipe.RecipeUndoableCommands.UndoRedoModels;
using Bellero.PropertyInspector;
using Bellero.PropertyInspector.ViewModels;
using Bellero.PropertyInspector.ViewModels.BindingSelectors;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Recipe.ViewModels
{
    public sealed class RecipeIngredientItemViewModel : WeakViewModelBase<IIngredient>, IDisposable
    {
        /// <summary>
        /// Supplies the VariableService that both lists candidate variables and resolves a chosen
        /// name to a variable when binding Value.
        /// </summary>
        private readonly ITargetService resService;

        /// <summary>
        /// Passed to BindingHelper to build the one-way variable binding in SetVariable.
        /// </summary>
        private readonly IBindingService _bindingFactory;

        /// <summary>
        /// Event name handed to WeakEventManager, which finds the event on the source by this name,
        /// so it must match the event member on IDataModel exactly.
        /// </summary>
        private const string PropertyChangedCancelEvent = "PropertyChangedCancelEvent";


        /// <summary>
        /// Passed to every RecipeValueViewModel and to each undoable command's arguments.
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        private readonly IRecipeService mRecipeService;

        public DelegateCommand VariableSelectorCommand { get; }

        /// <summary>
        /// Keyed by the recipe object. Add and update find their entry through the recipe taken
        /// from Model.RecipeValues, while removal matches on the recipe's ID.
        /// </summary>
        public Dictionary<IRecipe, RecipeValueViewModel> RecipeValues { get; } = new Dictionary<IRecipe, RecipeValueViewModel>();

        /// <summary>
        /// RecipeValues is filled before the command and handler exist. The handler goes through
        /// WeakEventManager so the model's event holds no strong reference to this view model.
        /// </summary>
        public RecipeIngredientItemViewModel(IIngredient recipeIngredient, IUnityContainer unityContainer, IEventAggregator eventAggregator, IUndoRedoStack undoRedoStack, IRecipeService recipeService) : base(recipeIngredient)
        {
            UndoRedoStack = undoRedoStack;
            mRecipeService = recipeService;
            this.eventAggregator = eventAggregator;
            resService = unityContainer.Resolve<ITargetService>();
            _bindingFactory = unityContainer.Resolve<IBindingService>();
            // ReloadAll ignores the recipe ID, so 0 is only a placeholder argument.
            LoadValues(Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums.RecipeUpdateType.ReloadAll, 0);

            VariableSelectorCommand = new DelegateCommand(OnVariableSelector_Clicked);

            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(Model, PropertyChangedCancelEvent, OnIngredientCancelPropertyChanged);
        }

        /// <summary>
        /// With null or empty text the incoming items are returned unchanged. Otherwise the
        /// incoming items are ignored and the full Variables list is filtered by case-insensitive
        /// prefix; for example, "mo" matches both "Motor" and "MODE".
        /// </summary>
        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
        {
            get
            {
                return ((text, items) =>
                {
                    if (string.IsNullOrEmpty(text)) { return items; }
                    return Variables.Where(x => x.StartsWith(text, StringComparison.OrdinalIgnoreCase));
                });
            }
        }

        public string HighlightProperty { get; set; }

        public string InputMax
        {
            get { return Model.InputMax; }
            set
            {
                // Writes are ignored while the grid is rebinding, so a refresh neither changes the
                // model nor adds undo entries.
                if(RecipeIngredientViewModel.IsGridRefreshing == false)
                {
                    if(Model != null && Model.InputMax != value)
                    {
                        // The old value must be captured before the model is written, or the
                        // command would record the new value as both old and new.
                        PushPropertyChangedUndoableCommand(nameof(InputMax), Model.InputMax, value);
                        Model.InputMax = value;
                        OnPropertyChanged(() => InputMax);
                    }
                }
            }
        }

        public string InputMin
        {
            get { return Model.InputMin; }
            set
            {
                if(RecipeIngredientViewModel.IsGridRefreshing == false)
                {
                    if(Model != null && Model.InputMin != value)
                    {
                        PushPropertyChangedUndoableCommand(nameof(InputMin), Model.InputMin, value);
                        Model.InputMin = value;
                        OnPropertyChanged(() => InputMin);
                    }
                }
            }
        }

        public bool InputMode
        {
            get { return Model.InputMode; }
            set
            {
                if(RecipeIngredientViewModel.IsGridRefreshing == false)
                {
                    if(Model != null && InputMode != value)
                    {
                        PushPropertyChangedUndoableCommand(nameof(InputMode), Model.InputMode, value);
                        Model.InputMode = value;
                        OnPropertyChanged(() => InputMode);
                    }
                }
            }
        }

        public bool IsInputRangeEnabled { get { return mRecipeService.IsNumericVariableType(VariableType); } }

        /// <summary>
        /// Range editing is disabled once the ingredient overrides its input range, and also for
        /// non-numeric variable types.
        /// </summary>
        public bool IsRangeEnabled { get { return !Model.OverwriteInputRange && mRecipeService.IsNumericVariableType(VariableType); } }

        public string Label
        {
            get { return Model.Label; }
            set
            {
                if(RecipeIngredientViewModel.IsGridRefreshing == false)
                {
                    if(Model != null && Model.Label != value)
                    {
                        PushPropertyChangedUndoableCommand(nameof(Label), Model.Label, value);
                        Model.Label = value;
                        OnPropertyChanged(() => Label);
                    }
                }
            }
        }

        public new IIngredient Model { get { return base.Model; } }

        public string Name
        {
            get { return Model.Name; }
            set
            {
                if(RecipeIngredientViewModel.IsGridRefreshing == false)
                {
                    // All three checks must pass: a non-blank value, NameValidation returning
                    // false, and IsValidMultiByteName returning null or empty. A rejected name is
                    // dropped without any notification.
                    if(string.IsNullOrWhiteSpace(value) == false && ValidationHelper.NameValidation(value) == false && string.IsNullOrEmpty(NameValidationHelper.IsValidMultiByteName(value)))
                    {
                        if(Model != null && Model.Name != value)
                        {
                            string oldTitle = Model.Name;
                            Model.Name = value;
                            OnPropertyChanged(() => Name);
                            // The model is written first and read back. If the model did not take
                            // the new name, no undo entry is pushed.
                            if(Model.Name != oldTitle)
                            {
                                PushPropertyChangedUndoableCommand(nameof(Name), oldTitle, value, true);
                            }
                        }
                    }
                }
            }
        }

        public int Order
        {
            get { return Model.Order; }
            set
            {
                if(Model.Order != value)
                {
                    OnPropertyChanged(() => Order);
                }
            }
        }

        public bool OverwriteInputRange
        {
            get { return Model.OverwriteInputRange; }
            set
            {
                if(RecipeIngredientViewModel.IsGridRefreshing == false)
                {
                    if(Model != null && Model.OverwriteInputRange != value)
                    {
                        // The command records its dependent items before the write.
                        // UpdateNewValues then fills in their post-change values so that redo can
                        // restore them.
                        var recipeUndoableCommand = PushPropertyChangedUndoableCommand(nameof(OverwriteInputRange), Model.OverwriteInputRange, value);
                        Model.OverwriteInputRange = value;
                        RecipeUndoRedoHelper.UpdateNewValues(Model, recipeUndoableCommand.RecipeUndoableCommandArgs.RecipeUndoDependedItems);
                        OnPropertyChanged(() => OverwriteInputRange);
                        // The range values are announced again so bound cells reload them after
                        // the override switch.
                        OnPropertyChanged(() => InputMax);
                        OnPropertyChanged(() => InputMin);
                    }
                }
            }
        }

        public IUndoRedoStack UndoRedoStack { get; }

        public string Value
        {
            // The suffix is trimmed for display, and the setter trims its input too, so
            // comparisons are made in the same trimmed form.
            get { return CommonHelper.TrimValueSuffix(Model.Value); }
            set
            {
                if(RecipeIngredientViewModel.IsGridRefreshing == true || Model == null)
                    return;

                var model = CommonHelper.TrimValueSuffix(value);
                // Empty input, an unchanged value, or a name not found by exact, case-sensitive
                // match in Variables each leave the model untouched.
                if(string.IsNullOrEmpty(model) || CommonHelper.TrimValueSuffix(Model.Value) == model || Variables.Contains(model) == false)
                    return;

                SetVariable(model);
                RefreshAllProperty();
            }
        }

        public IEnumerable<string> Variables
        {
            get
            {
                // Variables that have a user data type are left out, so only plain variables can
                // be chosen.
                var variables = resService.VariableService.Variables.Where(y => y.UdtType == null);
                return variables?.Select(x => x.FullName);
            }
        }

        public VariableTypes VariableType { get { return mRecipeService.GetVariableType(Model.VariableType); } }

        private void RefreshAllProperty()
        {
            OnPropertyChanged("Value");
            OnPropertyChanged("OverwriteInputRange");
            OnPropertyChanged("InputMin");
            OnPropertyChanged("InputMax");
        }

        private void SetVariable(string value)
        {
            // The ingredient must already have a property named exactly "Value". Each early return
            // below leaves both the model and the undo stack unchanged.
            var valueProperty = Model.Properties.FirstOrDefault(x => x.Name.Equals("Value"));
            if(valueProperty == null)
                return;

            var variable = resService.VariableService.FindByName(value);

            if(variable == null)
                return;

            var binding = BindingHelper.CreateVariableBindingData(value, variable.Id, _bindingFactory, Bellero.DomainLayer.Interface.BindingMode.OneWay);

            if(binding == null)
                return;

            // The binding is synchronized before it is recorded and stored in the model.
            binding.Synchronize();
            RecipeUndoableCommand recipeUndoableCommand;
            // The push happens before the property is replaced, so valueProperty.Value is still the old
            // binding or value and can be restored by undo.
            recipeUndoableCommand = PushPropertyChangedUndoableCommand(nameof(Value), valueProperty.Value, binding);
            Model.Properties["Value"] = binding;

            // Labels the pushed command and records the new values of dependent items now that the
            // binding is in place.
            UpdateCommand(recipeUndoableCommand, value);
        }

        /// <summary>
        /// Builds a description of the form "&lt;ingredient name&gt; Value &lt;localized changed-to
        /// text&gt; &lt;new variable&gt;" and refreshes the command's dependent items from the
        /// model.
        /// </summary>
        private void UpdateCommand(RecipeUndoableCommand command, string newValue)
        {
            var description = new System.Text.StringBuilder();
            description.Append(Model.Name);
            description.Append(" ");
            description.Append(nameof(Value));
            description.Append(" ");
            description.Append(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.ChangedTo));
            description.Append(" ");
            description.Append(newValue);
            command.Description = description.ToString();
            RecipeUndoRedoHelper.UpdateNewValues(Model, command.RecipeUndoableCommandArgs.RecipeUndoDependedItems);
        }

        /// <summary>
        /// RemoveHandler runs while Model is still set, because it needs the event source. Model is
        /// cleared last, and after that any getter that reads Model will fail.
        /// </summary>
        public override void CleanUp()
        {
            RecipeValues.Clear();
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(Model, PropertyChangedCancelEvent, OnIngredientCancelPropertyChanged);
            base.CleanUp();
            base.Model = null;
        }

        public void Dispose()

        {
            CleanUp();
        }

        /// <summary>
        /// Any update type other than ReloadAll, Added or Update is handled as a removal.
        /// RecipeValues is a plain dictionary, so its change is always announced explicitly
        /// afterwards.
        /// </summary>
        public void LoadValues(Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums.RecipeUpdateType type, int recipeId = 0)

        {
            switch(type)
            {
                case Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums.RecipeUpdateType.ReloadAll:
                    ReLoadAllRecipeValues();
                    break;
                case Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums.RecipeUpdateType.Added:
                    AddRecipeValue(recipeId);
                    break;
                case Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums.RecipeUpdateType.Update:
                    UpdateRecipeValue(recipeId);
                    break;
                default:
                    RemoveRecipeValue(recipeId);
                    break;
            }
            OnPropertyChanged(() => RecipeValues);
        }

        private void ReLoadAllRecipeValues()

        {
            // The rebuild starts empty. Dictionary.Add throws if two recipe values share the same
            // recipe key.
            RecipeValues.Clear();
            foreach (IRecipeValue item in Model.RecipeValues)

            {
               var recipeValueViewModel = new RecipeValueViewModel(Model, Model.FamilyID, Model.GroupID, item.Recipe.ID, item.RecipeValueText, eventAggregator);

               RecipeValues.Add(item.Recipe, recipeValueViewModel);
            }
        }

        private void UpdateRecipeValue(int recipeId)

        {
            // An unknown recipe ID, or a recipe with no view model yet, makes the update a silent
            // no-op.
            var recipeValue = Model.RecipeValues.FirstOrDefault(x => x.Recipe.ID == recipeId);
            if(recipeValue == null)
                return;

            if(RecipeValues.TryGetValue(recipeValue.Recipe, out RecipeValueViewModel recipeValueViewModel))

            {
                recipeValueViewModel.UpdateRecipeValue(recipeValue.RecipeValueText);
            }
        }

        /// <summary>
        /// Identifies each ingredient by family ID, group ID and name so the undo command can find
        /// it again. The list is returned as object.
        /// </summary>
        private object GetUndoRedoModel(IEnumerable<IIngredient> recipeIngredient)

        {
            var designerUndoRedoModelList = new List<RecipeIngredientUndoRedoModel>();
            foreach (IIngredient item in recipeIngredient)

            {
                designerUndoRedoModelList.Add(new RecipeIngredientUndoRedoModel
                {
                     RecipeFamilyID = item.FamilyID
                     ,

                    RecipeGroupID = item.GroupID
                     ,

                    RecipeIngredientName = item.Name
                 }
                );
            }

            return designerUndoRedoModelList;
        }

        private void AddRecipeValue(int recipeId)

        {
            var recipeValue = Model.RecipeValues.FirstOrDefault(x => x.Recipe.ID == recipeId);
            if(recipeValue == null)

                return;

            // Added acts as an upsert: an existing entry only gets its text updated, because
            // Dictionary.Add would throw on a duplicate key.
            if(RecipeValues.TryGetValue(recipeValue.Recipe, out RecipeValueViewModel recipeValueViewModel))

            {
                recipeValueViewModel.UpdateRecipeValue(recipeValue.RecipeValueText);
                return;
            }

            var recipeValueItemModel = new RecipeValueViewModel(Model, Model.FamilyID, Model.GroupID, recipeValue.Recipe.ID, recipeValue.RecipeValueText, eventAggregator);
            RecipeValues.Add(recipeValue.Recipe, recipeValueItemModel);
        }

        private void RemoveRecipeValue(int recipeId)

        {
            // Matches on recipe ID; the first key with that ID is removed, and an unknown ID does
            // nothing.
            var recipe = RecipeValues.Keys.FirstOrDefault(key => key.ID == recipeId);
            if(recipe != null)
            {
                RecipeValues.Remove(recipe);
            }
        }
        private void OnIngredientCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            // Only Name changes are checked. The change is cancelled when the recipe service finds
            // an ingredient with the proposed name in the same family and group.
            if(e.Name == nameof(IPropertyObject.Name) && sender is IIngredient ingredient)
            {
                var name = e.Value.ToString();
                e.Cancel = mRecipeService.FindIngredientByName(name, ingredient.FamilyID, ingredient.GroupID) != null;
            }
        }

        private void OnVariableSelector_Clicked()
        {
            // Nothing happens if no Unity container is registered under "IocContainer" in the
            // application resources.
            if(Infrastructure.Helpers.ResourceHelper.GetResource("IocContainer") is IUnityContainer container)
            {
                BindableDummyClass dummyData = new BindableDummyClass();
                IDialogService dialogService = container.Resolve<IDialogService>();
                IPropertySelectorView _propertySelectorView = container.Resolve<IPropertySelectorView>();
                var parameter = new Dictionary<string, object>
                    {
                        {"DisplayConverter", false }
                       , {"CanSelectUserDataType", false }
                    };
                IPropertySelectorViewModel _propertySelectorViewModel = container.Resolve<IPropertySelectorViewModel>();
                // The selector lists all binding marker types against a placeholder bindable
                // object, without a converter display and without user data types.
                _propertySelectorViewModel.SetParameters(BindingMarkerType.All, dummyData, parameter);

                if(dialogService.ShowResizableDialogWindow(_propertySelectorView, _propertySelectorViewModel) == true)
                {
                    string SelectedDisplayText = (_propertySelectorViewModel as PropertySelectorViewModel)?.SelectedDisplayText;
                    string[] bindingValue = SelectedDisplayText?.Split('.');
                    // This check passes for any non-null selection, since Split returns at least
                    // one element.
                    if(bindingValue != null && bindingValue.Length > 0)
                    {
                        // The selection goes through the Value setter, so the same trimming,
                        // Variables check, binding and undo steps apply.
                        Value = SelectedDisplayText.TrimValueSuffix();
                    }
                }
            }
        }

        /// <summary>
        /// Builds Set arguments for this one ingredient, keyed by its Order and carrying its family
        /// and group IDs, plus its dependent items read before the caller writes the model. The
        /// command is pushed and returned so callers can fill in new values or a description. For
        /// example, changing InputMax from "100" to "200" pushes a command with old value "100" and
        /// new value "200".
        /// </summary>
        private RecipeUndoableCommand PushPropertyChangedUndoableCommand(string propertyName, object oldValue, object newValue, bool isNameProperty = false)
        {
            var _recipeRemoveList = new Dictionary<int,RecipeRemoveIds>();
            var _recipeRemoveIds = new RecipeRemoveIds {FamilyID = Model.FamilyID, GroupID = Model.GroupID};
            _recipeRemoveList.Add(Model.Order,_recipeRemoveIds);
            var recipeUndoableCommandArgs = new RecipeUndoableCommandArgs(UndoableAction.Set, mRecipeService, eventAggregator,
                                                                            GetUndoRedoModel(new List<IIngredient> { Model }), RecipeEnums.RecipeObjectTypes.Ingredient, _recipeRemoveList);
            recipeUndoableCommandArgs.PropertyName = propertyName;
            recipeUndoableCommandArgs.RecipeUndoDependedItems = RecipeUndoRedoHelper.GetRecipeUndoDependedItems(Model, propertyName);

            var undoableCommand = RecipeHelper.PushPropertyChangedUndoableCommand(propertyName, oldValue, newValue, isNameProperty, recipeUndoableCommandArgs,Model.Name);

            UndoRedoStack.Push(undoableCommand);

            return undoableCommand;
        }

        internal void UpdateVariableName()
        {
            // Re-announces Value so the trimmed display is read again, but only while the model
            // and its properties exist.
            if(Model?.Properties != null)
            {
                OnPropertyChanged("Value");
            }
        }
    }
}
