using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.PropertyInspector;
using Bellero.Core.UndoRedo;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.TabManagement
{
    /// <summary>
    /// A document that edits the objects of its store: by default it allows no edit; an editor overrides the edits it
    /// supports. Its copy, delete and paste can be cancelled.
    /// </summary>
    public abstract class EditableDocumentViewModelBase : DocumentViewModelBase, IEditable, ICutCopyPaste, IDelete, IApplicationLanguageChangeImpacted, IDisposable
    {
        protected EditableDocumentViewModelBase(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
        }

        public virtual bool IsSelectionInProgress => false;

        public virtual bool CanCopy() => false;

        public virtual bool CanCut() => CanCopy() && CanDelete();

        public virtual bool CanDelete() => false;

        public virtual bool CanPaste(ClipboardInfo clipboardInfo) => false;

        public virtual bool BeforePaste(ClipboardInfo clipboardInfo) => true;

        public virtual Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default) => Task.FromResult<BackupData>(null);

        public virtual Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default) => Task.CompletedTask;

        public virtual Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default) => Task.CompletedTask;

        Task<BackupData> IEditable.Copy(UndoableAction undoableAction) => Copy(undoableAction);

        Task IEditable.Delete(UndoableAction undoableAction) => Delete(undoableAction);

        Task IEditable.Paste(ClipboardInfo clipboardInfo) => Paste(clipboardInfo);

        /// <summary>The editors of the selection's own properties; <see langword="null"/> for the default editors.</summary>
        public virtual IPropertyEditorProvider GetPropertyEditorProvider() => null;

        /// <summary>The undoable step that applies an edit of the property inspector; <see langword="null"/> when there is none.</summary>
        public Task<UndoCommand> CreatePatchCommandAsync(ApplyPatchParamsBase patchParams) =>
            CreatePatchCommandOverrideAsync(patchParams ?? throw new ArgumentNullException(nameof(patchParams)));

        protected virtual Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams) => Task.FromResult<UndoCommand>(null);

        /// <summary>The current objects that the infos name.</summary>
        public Task<IList<PropertyObject>> GetPropertyObjectsAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken = default) =>
            GetPropertyObjectsOverrideAsync(objectInfo ?? throw new ArgumentNullException(nameof(objectInfo)), cancellationToken);

        protected virtual Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken) =>
            Task.FromResult<IList<PropertyObject>>(new List<PropertyObject>());

        /// <summary>The localized texts changed: the name shown on the tab is read again.</summary>
        public virtual void OnApplicationLanguageChanged() => OnPropertyChanged(nameof(DisplayName));

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>Whether the store still holds the objects (an undo's navigation opens the editor only then).</summary>
        public Task<bool> DoesObjectsExistAsync(ObjectType objectType, IList<Guid> ids) => DoesObjectsExistOverrideAsync(objectType, ids);

        protected virtual Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids) => Task.FromResult(false);

        /// <summary>Whether this editor is the active tab (the one the user works in).</summary>
        protected bool IsFocusedView => IsActive;

        protected ApplicationServices.IApplicationService ApplicationService => UiServiceProvider.Resolve<ApplicationServices.IApplicationService>();

        /// <summary>Whether the property inspector edits this editor's objects.</summary>
        public virtual bool SupportsPropertyUpdateThroughPi => true;

        /// <summary>Whether the editor's store is open, so that its objects can be read.</summary>
        protected bool IsStoreOpened() =>
            StoreInfo != null && UiServiceProvider.Resolve<IDomainServiceProvider>()?.GetService<IAppEnvService>()?.IsStoreOpened(StoreInfo) == true;

        /// <summary>The document became the active tab: the first time it initializes (<see cref="OnInitialize"/>).</summary>
        protected override void OnActivate()
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;
            OnInitialize();
        }

        private bool _isInitialized;

        /// <summary>Runs once, when the document is the active tab the first time (it knows its store then).</summary>
        protected virtual void OnInitialize()
        {
        }

        protected override void OnDeactivated(bool close)
        {
            OnDeactivate(close);
            base.OnDeactivated(close);
        }

        /// <summary>The document was hidden, or closed when <paramref name="close"/>; an editor's filters and selection stay.</summary>
        protected virtual void OnDeactivate(bool close)
        {
        }

        /// <summary>Whether the document has initialized (became the active tab once).</summary>
        protected bool IsInitialized => _isInitialized;
    }

    /// <summary>The cancellable edits and the property hooks of any editor: the documents' own, else the plain edits.</summary>
    public static class EditableExtensions
    {
        public static Task<BackupData> Copy(this IEditable editable, UndoableAction undoableAction, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return editable is EditableDocumentViewModelBase document ? document.Copy(undoableAction, cancellationToken) : editable.Copy(undoableAction);
        }

        public static Task Delete(this IEditable editable, UndoableAction undoableAction, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return editable is EditableDocumentViewModelBase document ? document.Delete(undoableAction, cancellationToken) : editable.Delete(undoableAction);
        }

        public static Task Paste(this IEditable editable, ClipboardInfo clipboardInfo, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return editable is EditableDocumentViewModelBase document ? document.Paste(clipboardInfo, cancellationToken) : editable.Paste(clipboardInfo);
        }

    }
}
