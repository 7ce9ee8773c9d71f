/*
 * Declares the data-logging document contract. It combines document, layout, change notification,
 * copy-paste, delete and undo roles with a settable current grid editor and a context refresh.
 */
using Bellero.Infrastructure.Interfaces;
using System;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public interface IDataLoggingViewModel : IDocument, ILayoutItem, IDocumentChangedNotification, ICopyPaste, IDisposable, IDelete, IUndoable
    {
        IDataLoggingEditorViewModel CurrentGridViewModel { get; set; }
        void RefreshGridContext();
    }
}
