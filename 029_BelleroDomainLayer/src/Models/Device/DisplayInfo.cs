/*
 * Holds an immutable name and display name with value equality over both strings, so instances
 * built from the same pair compare equal and hash alike; Clone returns such an equal copy.
 */
using System;
using Bellero.DomainLayer.Interface.Models.Device;

namespace Bellero.DomainLayer.Models.Device
{
    internal class DisplayInfo : IDisplayInfo, IEquatable<DisplayInfo>
    {
        public DisplayInfo(string name, string displayName)
        {
            this.Name = name;
            this.DisplayName = displayName;
        }

        public string DisplayName { get; }

        public string Name { get; }

        public IDisplayInfo Clone()
        {
            return new DisplayInfo(this.Name, this.DisplayName);
        }

        public bool Equals(DisplayInfo other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // string.Equals compares ordinally and case-sensitively, and treats two nulls as
            // equal.
            return string.Equals(DisplayName, other.DisplayName) && string.Equals(Name, other.Name);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so an instance of a derived type never equals this
            // one.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals(obj as DisplayInfo);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiply wrap on overflow instead of throwing; a null string
                // adds 0.
                return ((this.DisplayName != null ? this.DisplayName.GetHashCode() : 0) * TargetResolutionDefaults.HashValue) ^ (this.Name != null ? this.Name.GetHashCode() : 0);
            }
        }
    }
}
