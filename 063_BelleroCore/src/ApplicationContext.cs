using Bellero.Core.TabManagement;
using System;
using Bellero.Core.Events;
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
            AppContextProvider.CurrentContext = this;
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

            if (!Equals(previousStore, editor?.StoreInfo))
            {
                _eventManager.Publish(new ActiveStoreChangedEventArgs(editor?.StoreInfo));
            }
        }
    }
}
