/*
 * Wraps a single UTC DateTime and exposes it unchanged as Utc or converted to the machine's local
 * time as Local.
 */
using System;
using Bellero.DomainLayer.Interface.Models;

namespace Bellero.DomainLayer.Models
{
    internal class DateAndTime : IDateAndTime
    {
        public DateAndTime(DateTime utc)
        {
            this.utc_ = utc;
        }

        private DateTime utc_;

        public DateTime Local
        {
            get
            {
                // Converted on every read, not cached.
                return utc_.ToLocalTime();
            }
        }

        public DateTime Utc
        {
            get
            {
                return utc_;
            }
        }
    }
}
