/*
 * Value type pairing a transfer return status with its message strings.
 */
using System;
using System.Collections.Generic;
using Domain.Core.DownloadManagement;

namespace Bellero.Modules.Download
{
    public struct CommunicationInformation : IEquatable<CommunicationInformation>
    {
        public CommunicationInformation(CommunicationReturnStatus returnStatus, IList<string> returnInformations)
        {
            Status = returnStatus;
            Informations = returnInformations;
        }

        public IList<string> Informations { get; set; }
        public CommunicationReturnStatus Status { get; set; }

        public bool Equals(CommunicationInformation other)
        {
            // Lists are compared with static object.Equals: two nulls match, but two distinct
            // List<string> instances holding the same strings do not, as List compares by
            // reference.
            return (Status == other.Status) && Equals(Informations, other.Informations);
        }
    }
}
