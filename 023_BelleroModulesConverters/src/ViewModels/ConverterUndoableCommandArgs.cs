namespace Bellero.Modules.Converters.ViewModels
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using Bellero.DomainLayer.Interface.Services.Converter;
    using Bellero.Infrastructure.Defines;

    /// <summary>
    /// Describes one undoable converter operation; which fields are used depends on Action.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    public class ConverterUndoableCommandArgs
    {
        /// <summary>
        /// Gets Action under consideration
        /// </summary>
        public UndoableAction Action { get; private set; }

        /// <summary>
        /// Gets or sets IsOnlyViewModelChange
        /// </summary>
        public bool IsOnlyViewModelChange { get; set; }

        /// <summary>
        /// Gets or sets ViewModelPropertyName
        /// </summary>
        public string ViewModelPropertyName { get; set; }

        /// <summary>
        /// Gets classBuilderIds
        /// </summary>
        public List<int> Ids { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the Converter viewmodel is IsUnderPropertyCollection
        /// </summary>
        public bool IsUnderPropertyCollection { get; set; }

        /// <summary>
        /// Gets or sets the Converters View Model
        /// </summary>
        public ConvertersViewModel ConvertersViewModel { get; set; }

        /// <summary>
        /// Gets or sets the property name affected by Undo/Redo
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets converter service
        /// </summary>
        public IConverterService Service { get; private set; }

        /// <summary>
        /// Gets or sets new properties
        /// </summary>
        public IDictionary<string, object> NewProperties { get; set; }

        /// <summary>
        /// Gets or sets old converter properties
        /// </summary>
        public IDictionary<string, object> OldProperties { get; set; }

        /// <summary>
        /// Gets or sets new value
        /// </summary>
        public object NewValue { get; set; }

        /// <summary>
        /// Gets or sets old value
        /// </summary>
        public object OldValue { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterUndoableCommandArgs"/> class
        /// </summary>
        /// <param name="action">undo /redo action to be performed</param>
        /// <param name="converterService">converter service</param>
        /// <param name="ids">converter data id under consideration</param>
        public ConverterUndoableCommandArgs(UndoableAction action, IConverterService converterService, List<int> ids)
        {
            Action = action;
            Service = converterService;
            Ids = ids;
            PropertyName = string.Empty;
            OldValue = null;
            NewValue = null;
            // Edits default to going through the property collection; callers clear this for
            // direct reflection edits.
            IsUnderPropertyCollection = action == UndoableAction.Edit ? true : false;
            ViewModelPropertyName = string.Empty;
            IsOnlyViewModelChange = false;
            ConvertersViewModel = null;
        }
    }
}
