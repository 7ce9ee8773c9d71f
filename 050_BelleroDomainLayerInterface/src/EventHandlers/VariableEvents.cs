/*
 * Declares the messages about variables, variable folders, user-defined variable types and
 * imports. Payload-style messages derive from EventSubscriber<T> and pass a sequence, an id list,
 * a map, a string or a single object to the base. The others implement IEventSubscribeBase and
 * keep ids and names as properties. A few of these properties have public setters, such as
 * IsFromFolder, OldName on VariableFolderRenamedEvent, AddedVariableType and PropertyName. Classes
 * with no members, for example VariableImportBegin and VariableImportComplete, act purely as
 * signals.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Variable;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class VariableAddedEvent : EventSubscriber<IEnumerable<IVariable>>
    {
        /// <summary>
        /// Same shape as RefreshVariablesEvent: the kind defaults to AddedVariableType.NewVariables
        /// and is stored outside the payload.
        /// </summary>
        public VariableAddedEvent(IEnumerable<IVariable> variable, AddedVariableType addedVariableType = AddedVariableType.NewVariables) : base(variable)
        {
            VariableType = addedVariableType;
        }

        /// <summary>
        /// The constructor leaves this false, so a publisher must set it after construction.
        /// </summary>
        public bool IsFromFolder { get; set; }

        public AddedVariableType VariableType { get; private set; }
    }

    public class VariableAdditionProgressUpdateEvent : EventSubscriber<ProgressBarInfo>
    {
        public VariableAdditionProgressUpdateEvent(ProgressBarInfo progressParameters) : base(progressParameters)
        { }
    }

    /// <summary>
    /// The payload is a bare int progress value, unlike VariableAdditionProgressUpdateEvent, which
    /// carries a ProgressBarInfo.
    /// </summary>
    public class VariableCopyPasteProgressValueEvent : EventSubscriber<int>
    {
        public VariableCopyPasteProgressValueEvent(int progress) : base(progress)
        { }
    }

    /// <summary>
    /// Event raised when a variable's data type is modified
    /// </summary>
    public class VariableDataTypeModifiedBindingEvent : IEventSubscribeBase
    {
        #region Fields

        /// <summary>
        /// Readonly backing field, so the id is fixed at construction and Id only reads it.
        /// </summary>
        private readonly int _variableId;

        #endregion // Fields

        #region Constructors

        public VariableDataTypeModifiedBindingEvent(int id)
        {
            _variableId = id;
        }

        #endregion // Constructors

        #region Properties

        public int Id => _variableId;

        #endregion // Properties

    }

    /// <summary>
    /// The explicit empty constructor adds nothing beyond the default one.
    /// </summary>
    public class VariableEditorRefreshOnUdtUndoEvent : IEventSubscribeBase
    {
        public VariableEditorRefreshOnUdtUndoEvent()
        { }
    }

    public class VariableFolderAddedEvent : EventSubscriber<IEnumerable<IVariableFolder>>
    {
        public VariableFolderAddedEvent(IEnumerable<IVariableFolder> folder) : base(folder)
        {
        }
    }

    public class VariableFolderChangedArgs : IEventSubscribeBase
    {
    }

    public class VariableFolderRemovedEvent : EventSubscriber<IEnumerable<int>>
    {
        public VariableFolderRemovedEvent(IEnumerable<int> id) : base(id)
        { }
    }

    public class VariableFolderRenamedEvent : EventSubscriber<IVariableFolder>
    {
        /// <summary>
        /// The folder goes to the base as the payload, while the previous name is kept separately.
        /// OldName has a public setter, so it can be changed after construction.
        /// </summary>
        public VariableFolderRenamedEvent(IVariableFolder folder, string oldName) : base(folder)
        {
            OldName = oldName;
        }

        public string OldName { get; set; }
    }

    /// <summary>
    /// Event raised when Variables IDs are Modified
    /// </summary>
    public class VariableIdChangedBindingEvent : IEventSubscribeBase
    {
        #region Constructors

        /// <summary>
        /// The old id comes first, then the new id.
        /// </summary>
        public VariableIdChangedBindingEvent(int oldId, int newId)
        {
            OldId = oldId;
            NewId = newId;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Gets the new id.
        /// </summary>
        /// <value>
        /// The new id.
        /// </value>
        public int NewId { get; }

        /// <summary>
        /// Gets the old id.
        /// </summary>
        /// <value>
        /// The old id.
        /// </value>
        public int OldId { get; }

        #endregion // Properties

    }

    public class VariableImportBegin : IEventSubscribeBase
    {
    }

    public class VariableImportComplete : IEventSubscribeBase
    {
    }

    /// <summary>
    /// The payload is a single string, passed under the name variableType.
    /// </summary>
    public class VariableImportFinishedEvent : EventSubscriber<string>
    {
        public VariableImportFinishedEvent(string variableType) : base(variableType)
        {
        }
    }

    public class VariableInvalidRenameEvent : IEventSubscribeBase
    {
        /// <summary>
        /// Carries the old name and the id but no new name, unlike VariableRenamedEvent.
        /// </summary>
        public VariableInvalidRenameEvent(string oldName, int id)
        {
            this.OldName = oldName;
            Id = id;
        }

        public int Id { get; }

        public string OldName { get; }
    }

    /// <summary>
    /// The payload is a dictionary keyed by int with string values, the same shape as
    /// TargetRemoveBindingEvent.
    /// </summary>
    public class VariableRemoveBindingEvent : EventSubscriber<Dictionary<int, string>>
    {
        public VariableRemoveBindingEvent(Dictionary<int, string> id) : base(id)
        { }
    }

    public class VariableRemovedEvent : EventSubscriber<IEnumerable<int>>
    {
        public VariableRemovedEvent(IEnumerable<int> id) : base(id)
        { }
    }

    public class VariableRenamedEvent : IEventSubscribeBase
    {
        #region Constructors

        /// <summary>
        /// The arguments are new name, old name, then id. Because both names are strings, swapping
        /// them still compiles.
        /// </summary>
        public VariableRenamedEvent(string newName, string oldName, int id)
        {
            this.OldName = oldName;
            this.NewName = newName;
            this.Id = id;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Variable Id.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// New Variable Name.
        /// </summary>
        public string NewName { get; }

        /// <summary>
        /// Old Variable Name.
        /// </summary>
        public string OldName { get; }

        #endregion // Properties

    }

    public class VariableServiceDataChangedArgs : IEventSubscribeBase
    {

    }

    /// <summary>
    /// The payload is a string, passed under the name path.
    /// </summary>
    public class VariablesLoaded : EventSubscriber<string>
    {
        public VariablesLoaded(string path) : base(path)
        { }
    }

    public class VariableTypeAddedEvent : EventSubscriber<IEnumerable<IVariableType>>
    {
        /// <summary>
        /// The constructor does not set this, so it keeps the default value of AddedUdtType until
        /// assigned.
        /// </summary>
        public AddedUdtType AddedVariableType { get; set; }

        public VariableTypeAddedEvent(IEnumerable<IVariableType> variableType) : base(variableType)
        { }
    }

    /// <summary>
    /// The clear, added and removed variable type events all carry an IVariableType sequence, so
    /// only the class tells subscribers which one happened.
    /// </summary>
    public class VariableTypeClearEvent : EventSubscriber<IEnumerable<IVariableType>>
    {
        public VariableTypeClearEvent(IEnumerable<IVariableType> variableType) : base(variableType)
        { }
    }

    public class VariableTypeHeaderPropertiesUpdatedEvent : IEventSubscribeBase
    {
        /// <summary>
        /// Settable and not set by any constructor, so it is null unless given in an object
        /// initializer.
        /// </summary>
        public string PropertyName { get; set; }
    }

    public class VariableTypeNameChangedEvent : IEventSubscribeBase
    {
        #region Constructors

        /// <summary>
        /// The setters are private, so this constructor fixes all three values. The order is type,
        /// old name, new name.
        /// </summary>
        public VariableTypeNameChangedEvent(IVariableType variableType, string oldName, string newName)
        {
            VariableType = variableType;
            OldName = oldName;
            NewName = newName;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// New Name
        /// </summary>
        public string NewName { get; private set; }

        /// <summary>
        /// Old Name
        /// </summary>
        public string OldName { get; private set; }

        /// <summary>
        /// Variable Type Object
        /// </summary>
        public IVariableType VariableType { get; private set; }

        #endregion // Properties

    }

    public class VariableTypeRemovedEvent : EventSubscriber<IEnumerable<IVariableType>>
    {
        public VariableTypeRemovedEvent(IEnumerable<IVariableType> variableType) : base(variableType)
        { }
    }

    /// <summary>
    /// Memberless signal; VariableTypeServiceDataChangedEvent below carries the affected
    /// IVariableType instead.
    /// </summary>
    public class VariableTypeServiceDataChangedArgs : IEventSubscribeBase
    { }

    public class VariableTypeServiceDataChangedEvent : EventSubscriber<IVariableType>
    {
        public VariableTypeServiceDataChangedEvent(IVariableType variableType) : base(variableType)
        { }
    }

    public class VariableUniverseRefreshEvent : EventSubscriber<string>
    {
        public VariableUniverseRefreshEvent(string variableType) : base(variableType)
        { }
    }
}
