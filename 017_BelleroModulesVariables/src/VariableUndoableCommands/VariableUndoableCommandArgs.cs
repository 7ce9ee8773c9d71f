using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Defines;
using Bellero.Modules.Variables.Interfaces;
using Bellero.Modules.Variables.ViewModels;
using Bellero.DomainLayer.Interface.Services.Variable;
using System;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;

namespace Bellero.Modules.Variables.VariableUndoableCommands
{
    /// <summary>
    /// Holds everything a VariableUndoableCommand needs to run again later, including the services
    /// and view models it resolves when created.
    /// </summary>
    public class VariableUndoableCommandArgs
    {
        /// <summary>
        /// Public field read directly by the command, which uses it to store UDT definitions in
        /// delete snapshots.
        /// </summary>
        public IVariableTypeService _varTypeService;
        private ITargetService _targetService;

        /// <summary>
        /// Initializes a new instance of the command arguments.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="variableService">The variable service implementation.</param>
        /// <param name="ids">The variable names, grouped by folder id.</param>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="isSymbol">default value = false.</param>
        public VariableUndoableCommandArgs(UndoableAction action, IVariableService variableService, IDictionary<int, List<string>> ids, IUnityContainer unityContainer, bool isSymbol = false)
        {
            Action = action;
            Service = variableService;
            // Keys are folder ids; values are variable names in that folder. For folder commands
            // only the keys are used.
            Ids = ids;
            // Defaults describe a plain add or delete of variables; callers set the folder,
            // property and value fields after construction.
            IsFolder = false;
            PropertyName = string.Empty;
            OldValue = null;
            NewValue = null;

            UnityContainer = unityContainer;
            _targetService = unityContainer.Resolve<ITargetService>();
            _varTypeService = unityContainer.Resolve<IVariableTypeService>();
            // Resolved by name as object and cast, so either view model is null when it is not
            // registered under that name or has another type; the command checks both with "?.".
            VariableViewModel = unityContainer.Resolve<object>("VariableViewModel") as IVariableViewModel;
            VariableUniverseItemViewModel = unityContainer.Resolve<object>("VariableUniverseItemViewModel") as VariableUniverseItemViewModel;
            // Derived from the action once; later changes to Action are not possible because its
            // setter is private.
            IsUnderPropertyCollection = action == UndoableAction.Change;
            ViewModelPropertyName = string.Empty;
            IsOnlyViewModelChange = false;
            IsSymbol = isSymbol;
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        /// <value>The action.</value>
        public UndoableAction Action { get; private set; }

        /// <summary>
        /// Gets or sets the type of the command.
        /// </summary>
        /// <value>The type of the command.</value>
        public CompositeCommandType CommandType { get; set; }

        /// <summary>
        /// Gets or sets the folder id.
        /// </summary>
        /// <value>The folder id.</value>
        public int FolderId { get; set; }

        /// <summary>
        /// Gets the ids of the variables added/deleted..
        /// </summary>
        /// <value>The ids.</value>
        public IDictionary<int, List<string>> Ids { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is folder.
        /// </summary>
        /// <value><c>true</c> if this instance is folder; otherwise, <c>false</c>.</value>
        public bool IsFolder { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is only view model change.
        /// </summary>
        /// <value><c>true</c> if this instance is only view model change; otherwise, <c>false</c>.</value>
        public bool IsOnlyViewModelChange { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this command arg is for symbol.
        /// </summary>
        /// <value><c>true</c> if this command arg is for symbol; otherwise, <c>false</c>.</value>
        public bool IsSymbol { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is under property collection.
        /// </summary>
        /// <value><c>true</c> if this instance is under property collection; otherwise, <c>false</c>.</value>
        public bool IsUnderPropertyCollection { get; set; }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public object NewValue { get; set; }

        /// <summary>
        /// Gets or sets the old value.
        /// </summary>
        /// <value>The old value.</value>
        public object OldValue { get; set; }

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets the project variable service.
        /// </summary>
        /// <value>The service.</value>
        public IVariableService Service { get; private set; }

        /// <summary>
        /// Gets the target service implementation.
        /// </summary>
        /// <value>target service instance.</value>
        public ITargetService TargetService
        {
            get
            {
                return _targetService;
            }
        }
        /// <summary>
        /// Gets a reference to the unity container.
        /// </summary>
        /// <value>The unity container.</value>
        public IUnityContainer UnityContainer { get; }

        /// <summary>
        /// Gets the variable universe view model.
        /// </summary>
        /// <value>The variable universe view model.</value>
        public VariableUniverseItemViewModel VariableUniverseItemViewModel { get; }

        /// <summary>
        /// Gets the variable view model.
        /// </summary>
        /// <value>The variable view model.</value>
        public IVariableViewModel VariableViewModel { get; set; }

        /// <summary>
        /// Gets or sets the name of the model property.
        /// </summary>
        /// <value>The name of the model property.</value>
        public string ViewModelPropertyName { get; set; }
    }
}
