/*
 * Pairs a read-only default watermark with a settable current watermark.
 */
namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IWatermarkForProperty
    {
        object DefaultWatermark { get; }

        object Watermark { get; set; }
    }
}
