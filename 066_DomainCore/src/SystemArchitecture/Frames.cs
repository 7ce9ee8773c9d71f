using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Domain.Core.PropertySystem;

namespace Domain.Core.SystemArchitecture
{
    /// <summary>One frame (block of addresses read and written with one function code) of a Modbus equipment.</summary>
    public class FrameValue
    {
        /// <summary>The address representation of the read function code followed by the five-digit offset ("400010").</summary>
        public string StartAddress { get; set; }

        /// <summary>How many addresses the frame covers.</summary>
        public int Range { get; set; }

        public string ReadFunctionCode { get; set; }

        public int ReadBoundary { get; set; }

        /// <summary>Empty when the read function code has no write function code.</summary>
        public string WriteFunctionCode { get; set; }

        public int WriteBoundary { get; set; }
    }

    /// <summary>The address offsets of frames.</summary>
    public static class FramesHelper
    {
        /// <summary>The offset the last five characters of <paramref name="startAddress"/> hold ("400123" gives 123); -1 when they hold none.</summary>
        public static int GetAddressPart(string startAddress)
        {
            if (string.IsNullOrEmpty(startAddress) || startAddress.Length < 6)
            {
                return -1;
            }

            return int.TryParse(startAddress.Substring(startAddress.Length - 5), NumberStyles.Integer, CultureInfo.InvariantCulture, out var offset) ? offset : -1;
        }

        /// <summary>The offset written with at least five digits (12 gives "00012").</summary>
        public static string PadAddress(int offset) => offset.ToString("#00000", CultureInfo.InvariantCulture);

        /// <summary>The frames a frame list property holds (an equipment's <c>CommOpt.Frames</c>), in their order; none for no list.</summary>
        public static IList<FrameValue> ConvertToFrames(IListProperty frames) =>
            frames?.OfType<IStructProperty>().Select(frame => new FrameValue
            {
                StartAddress = frame.GetValueOrDefault("StartAddress", string.Empty),
                Range = frame.GetValueOrDefault<int>("Range"),
                ReadFunctionCode = frame.GetValueOrDefault<string>("ReadFunctionCode"),
                ReadBoundary = frame.GetValueOrDefault<int>("ReadBoundary"),
                WriteFunctionCode = frame.GetValueOrDefault("WriteFunctionCode", string.Empty),
                WriteBoundary = frame.GetValueOrDefault<int>("WriteBoundary"),
            }).ToList() ?? new List<FrameValue>();
    }
}
