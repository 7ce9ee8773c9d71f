using System;
using System.ComponentModel;

namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// The copy, cut, paste and duplicate commands of the active editor.
    /// </summary>
    public interface ICopyPasteGroup : INotifyPropertyChanged
    {
        event EventHandler PrePasteEvent;

        bool CanCopy { get; }

        bool CanCut { get; }

        bool CanDuplicate { get; }

        bool CanPaste { get; }

        void CanExecuteChanged();

        void Copy();

        void Cut();

        void Duplicate();

        void Paste();

        void RaisePrePaste();

        void SetActive(ICopyPaste stack);
    }
}
