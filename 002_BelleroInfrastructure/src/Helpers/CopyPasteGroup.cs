using System;
using System.Diagnostics.CodeAnalysis;

using Bellero.Infrastructure.Interfaces;

using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Infrastructure.Helpers
{
    /// <summary>
    /// Forwards copy, cut, paste and duplicate to whichever ICopyPaste was last passed to
    /// SetActive. While none is set, every command does nothing and every Can* property is false.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class CopyPasteGroup : BindableBase, ICopyPasteGroup
    {
        private ICopyPaste _activeStack;

        public event EventHandler PrePasteEvent;

        public bool CanCopy => _activeStack != null && _activeStack.CanCopy;

        public bool CanCut => _activeStack?.CanCut == true;

        /// <summary>
        /// Duplicate is offered only when the active object also implements IDuplicate.
        /// </summary>
        public bool CanDuplicate => _activeStack is IDuplicate duplicateStack && duplicateStack.CanDuplicate;

        public bool CanPaste => _activeStack != null && _activeStack.CanPaste;

        /// <summary>
        /// Notifies the system that the command state has changed.
        /// </summary>
        public void CanExecuteChanged()
        {
            // The change is raised under the name "CopyPaste", not under the individual Can*
            // names, so listeners must watch that name to re-query.
            OnPropertyChanged("CopyPaste");
        }

        /// <summary>
        /// Executes the command passed from the UI (parameter).
        /// </summary>
        public void Copy()
        {
            if (_activeStack != null)
                _activeStack.Copy();
        }

        /// <summary>
        /// Executes the command passed from the UI (parameter).
        /// </summary>
        public void Cut()
        {
            if (_activeStack != null)
                _activeStack.Cut();
        }

        /// <summary>
        /// Executes the command passed from the UI (parameter).
        /// </summary>
        public void Duplicate()
        {
            if (_activeStack is IDuplicate duplicateStack)
                duplicateStack.Duplicate(null);
        }

        /// <summary>
        /// Executes the command passed from the UI (parameter).
        /// </summary>
        public void Paste()
        {
            if (_activeStack != null)
                _activeStack.Paste();
        }

        public void RaisePrePaste()
        {
            // Raised with null EventArgs, so handlers must not read members of e.
            PrePasteEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Set appropriate object whose Paste/Copy/Duplicate/Cut properties are to be updated.
        /// </summary>
        public void SetActive(ICopyPaste stack)
        {
            _activeStack = stack;
            // Switching the active object invalidates every Can* value, so the same notification
            // as CanExecuteChanged is raised.
            OnPropertyChanged("CopyPaste");
        }
    }
}
