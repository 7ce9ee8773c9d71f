/*
 * Pairs a return status with a list of text lines so a communication call can return both as one
 * value. Because it is a struct, each copy gets its own status, but all copies share the same list
 * object.
 */
using Bellero.Modules.Download.Extensions;

namespace Bellero.Modules.Download.Defines
{
    public struct CommunicationInformation
    {
        /// <summary>
        /// This holds the caller's list itself, not a copy, and is null when the struct is
        /// default-constructed.
        /// </summary>
        private System.Collections.Generic.List<string> informations;

        private CommunicationReturnStatus status;

        public CommunicationInformation(CommunicationReturnStatus returnStatus, System.Collections.Generic.List<string> returnInformations)
        {
            this.status = returnStatus;
            this.informations = returnInformations;
        }

        public System.Collections.Generic.List<string> Informations
        {
            get
            {
                return this.informations;
            }

            set
            {
                this.informations = value;
            }
        }

        public CommunicationReturnStatus Status
        {
            get
            {
                return this.status;
            }

            set
            {
                this.status = value;
            }
        }
    }
}
