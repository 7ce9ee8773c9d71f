using System;
using System.Collections.Generic;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.LanguageTable.UndoRedo
{
    /// <summary>
    /// An edit of one cell of the language table (a text of a language text, or the name or font of a table): the redo
    /// applies the new value by a patch through the language service, the undo the old one.
    /// </summary>
    internal sealed class UpdateCommand<TModel> : UpdateByPatchUndoCommand<TModel>
        where TModel : class
    {
        private readonly ObjectType _objectType;

        public UpdateCommand(
            ObjectType objectType,
            IServiceBase service,
            Guid uniqueId,
            PropertyValueChangedEventArgs change,
            IPatchFactory patchFactory,
            string propertyName,
            string objectName)
            : base(
                service,
                new List<PatchInfo>
                {
                    new PatchInfo(
                        new ObjectInfo(objectType, uniqueId),
                        new[] { new PatchPropertyInfo(new PatchedProperty(change.PropertyName), change.OldValue, change.NewValue) })
                },
                new UpdateByPatchDescriptionInfo(objectName, propertyName),
                UndoableAction.Edit)
        {
            _objectType = objectType;
            PatchFactory = patchFactory ?? throw new ArgumentNullException(nameof(patchFactory));
        }

        protected override IPatchFactory PatchFactory { get; }

        protected override ObjectType ObjectType => _objectType;
    }
}
