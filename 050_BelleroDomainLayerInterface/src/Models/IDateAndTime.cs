/*
 * Exposes one moment as both local time and UTC.
 */
using System;

namespace Bellero.DomainLayer.Interface.Models
{
    public interface IDateAndTime
    {
        DateTime Local { get; }

        DateTime Utc { get; }
    }
}
