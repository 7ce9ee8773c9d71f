/*
 * Holds the current editor and its store for the whole application and runs patch edits through
 * that editor. The constructor registers the instance with AppContextProvider, so code without
 * injection sees the last one created. ApplyPatchAsync asks the editor for a command and hands it
 * to the undo history in the other part of this class. It brackets that work with the property
 * change listener's begin and complete calls.
 */
using Bellero.Core.TabManagement;
using System;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.Events;
using Bellero.Core.PropertyInspector;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;

namespace Bellero.Core
{
    /// <summary>
    /// Holds the current editor: a change is published to the application, and so is a change of the store it edits.
    /// </summary>
    public partial class ApplicationContext : IApplicationContext
    {
        private readonly IEventManager _eventManager;

        public ApplicationContext(IEventManager eventManager)
        {
            _eventManager = eventManager ?? throw new ArgumentNullException(nameof(eventManager));
            SelectionContext = new SelectionContext(eventManager);
            AppContextProvider.CurrentContext = this;
        }

        public SelectionContext SelectionContext { get; }

        /// <summary>
        /// Gives Guid.Empty when no editor is active or when the editor is not tied to a screen.
        /// </summary>
        public Guid CurrentScreenId => (CurrentEditor as IScreenAssociated)?.ScreenUniqueId ?? Guid.Empty;

        private IPropertyChangeListener _propertyChangeListener;

        public void SetCurrentPropertyChangeListener(IPropertyChangeListener listener) => _propertyChangeListener = listener;

        public async Task<bool> ApplyPatchAsync(ApplyPatchParamsBase patchParams)
        {
            var editor = CurrentEditor;
            if (editor == null)
            {
                return false;
            }

            // The listener is copied so that the complete call goes to the same listener that got
            // the begin call, even if another one is set during the awaits.
            var listener = _propertyChangeListener;
            var changeInfo = PropertyChangeInfo.Create(patchParams, CurrentStoreInfo, CurrentScreenId);
            listener?.NotifyBeginChanges(changeInfo);
            var applied = false;
            try
            {
                var command = await editor.CreatePatchCommandAsync(patchParams).ConfigureAwait(true);
                if (command is NonUndoCommand)
                {
                    // The editor applied the edit itself, as a step that is not undone.
                    applied = true;
                }
                else if (command != null)
                {
                    await AddToUndoStack(command).ConfigureAwait(true);
                    // AddToUndoStack leaves the undo stack untouched when the command's redo
                    // fails, so the edit counts as applied only if this command is now on top.
                    applied = ReferenceEquals(UndoStackItems.FirstOrDefault(), command);
                }
            }
            finally
            {
                if (listener != null)
                {
                    // An edit that failed or produced no command completes with null change info.
                    await listener.NotifyCompleteChangesAsync(applied ? changeInfo : null).ConfigureAwait(true);
                }
            }

            return applied;
        }

        public IEditable CurrentEditor { get; private set; }

        public StoreInfo CurrentStoreInfo => CurrentEditor?.StoreInfo;

        public void SetCurrentEditor(IEditable editor)
        {
            if (ReferenceEquals(CurrentEditor, editor))
            {
                return;
            }

            var previousStore = CurrentEditor?.StoreInfo;
            CurrentEditor = editor;
            _eventManager.Publish(new CurrentEditorChangedEventArgs(editor));

            // Equals also covers null stores. Switching between two editors of the same store
            // publishes only the editor change, while closing the last editor publishes a store
            // change to null.
            if (!Equals(previousStore, editor?.StoreInfo))
            {
                _eventManager.Publish(new ActiveStoreChangedEventArgs(editor?.StoreInfo));
            }
        }

        public void ReevaluateGlobalCommands() => _eventManager.Publish(new GlobalCommandsReevaluationRequestedEventArgs());

        /// <summary>The application's event manager.</summary>
        internal IEventManager EventManager => _eventManager;
    }
}
