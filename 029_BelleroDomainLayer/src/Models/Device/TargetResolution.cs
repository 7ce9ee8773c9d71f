/*
 * Describes a screen resolution as a stored width and height plus an optional name and a portrait
 * flag. Portrait swaps the two axes in ResolutionX and ResolutionY, while DisplayValue and
 * equality use the stored, unswapped values. Clone copies every field including
 * IsPortraitSupported. GetSaveDictionary writes the swapped axes and the flag under a nested
 * "Resolution" entry.
 */
namespace Bellero.DomainLayer.Models.Device
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Bellero.SharedInterfaces.Interfaces;

    public class TargetResolution : ITargetResolution, IDictionarySerializer, IEquatable<TargetResolution>
    {
        private int resolutionX;
        private int resolutionY;

        /// <summary>
        /// Leaves ResolutionName null and IsPortrait false; DisplayValue treats a null name the
        /// same as an empty one.
        /// </summary>
        public TargetResolution()
        {
            this.resolutionX = 1024;
            this.resolutionY = 768;
        }

        public TargetResolution(int width, int height, bool isPortrait = false)
        {
            this.resolutionX = width;
            this.resolutionY = height;
            this.ResolutionName = string.Empty;
            this.IsPortrait = isPortrait;
        }

        public TargetResolution(int width, int height, string hint, bool isPortrait = false)
            : this(width, height, isPortrait)
        {
            this.ResolutionName = hint;
        }

        public string DisplayValue
        {
            get
            {
                // Uses the stored order, not the swapped one: a portrait 1920 x 1080 shows "1920 x
                // 1080" here but "1080 x 1920" from ToString.
                return string.IsNullOrEmpty(this.ResolutionName) ?
                FormattableString.Invariant($"{this.resolutionX} x {GetHeight()}") :
                FormattableString.Invariant($"{this.resolutionX} x {GetHeight()} ( {this.ResolutionName} )");
            }
        }

        public int ResolutionX
        {
            // Portrait swaps the axes: stored 1920 x 1080 with IsPortrait set reads back as
            // ResolutionX 1080 and ResolutionY 1920.
            get { return !this.IsPortrait ? this.resolutionX : this.resolutionY; }
        }
        public int ResolutionY
        {
            get { return !this.IsPortrait ? this.resolutionY : this.resolutionX; }
        }

        public string ResolutionName { get; }

        public bool IsPortrait { get; }

        public bool IsPortraitSupported { get; set; }

        public ITargetResolution Clone()
        {
            return new TargetResolution(this.resolutionX, this.resolutionY, this.ResolutionName, this.IsPortrait)
            {
                IsPortraitSupported = this.IsPortraitSupported
            };
        }


        public override bool Equals(object obj)
        {
            return this.Equals(obj as TargetResolution);
        }

        public bool Equals(TargetResolution other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // IsPortrait and IsPortraitSupported are not compared, so a portrait instance and a
            // landscape instance with the same stored size and name are equal.
            return resolutionX == other.resolutionX 
                && resolutionY == other.resolutionY 
                    && string.Equals(ResolutionName, other.ResolutionName);
        }

        public override int GetHashCode()
        {
            // The name is left out of the hash, and equal objects still share it. For 1024 x 768:
            // 1024 rotated left by 2 is 4096, and 4096 XOR 768 is 4864.
            var result = this.ShiftAndWrap(resolutionX.GetHashCode(), 2);
            result = result ^ resolutionY.GetHashCode();

            return result;
        }


        public IDictionary<string, object> GetSaveDictionary()
        {
            return new Dictionary<string, object>
            {
                {"Resolution", new Dictionary<string, object>
                    { 
                        {"Width", ResolutionX}, 
                        {"Height", ResolutionY},
                        {"IsPortrait", IsPortrait},
                    }}
            };
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"{this.ResolutionX} x {this.ResolutionY}");
        }

        private string GetHeight()
        {

            // A height of -1 shows as the Unspecified text, giving for example "1024 x
            // [unspecified]".
            if (resolutionY == -1) 
                return TargetResolutionDefaults.Unspecified;

            return resolutionY.ToString(CultureInfo.InvariantCulture);
        }

        private int ShiftAndWrap(int value, int positions)
        {
            // Masking keeps the count in 0..31. With 0, C# also masks the 32-bit right shift below
            // to 0, so the value comes back unchanged.
            positions = positions & 0x1F;

            // Save the existing bit pattern, but interpret it as an unsigned integer.
            uint number = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            // Preserve the bits to be discarded.
            uint wrapped = number >> (32 - positions);
            // Shift and wrap the discarded bits.
            return BitConverter.ToInt32(BitConverter.GetBytes((number << positions) | wrapped), 0);
        }
    }

    public class TargetResolutionDefaults
    {
        public static readonly int HashValue = 397; // prime

        public static readonly string Unspecified = "[unspecified]";
    }
}
