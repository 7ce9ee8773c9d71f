/*
 * Event data for the NotifyError events, pairing an identifier of any type with a RaiseError flag
 * that is fixed at construction.
 */
using System;

namespace Bellero.SharedInterfaces.Events
{
    public class ErrorIdentifierArgs : EventArgs
    {
        private bool _raiseError;

        public ErrorIdentifierArgs(object errorIdentifier, bool raiseError)
        {
            this.errorIdentifier = errorIdentifier;
            this._raiseError = raiseError;
        }

        public bool RaiseError
        {
            get
            {
                return _raiseError;
            }
        }

        /// <summary>
        /// Public and writable, so any handler can replace it after construction.
        /// </summary>
        public object errorIdentifier;
    }
}
