/*
 * Provides a byte-valued numeric up-down built on DelayedNumericUpDown<byte>. The static
 * constructor registers metadata for the type with 1, 0 and 0xFF. The instance constructor
 * supplies byte parsing, decimal-to-byte conversion and less/greater comparisons. The step
 * overrides clamp to 0 and 255 instead of wrapping.
 */
namespace Bellero.CommonControls.UpDowns
{
    using Xceed.Wpf.Toolkit;

    /// <summary>
    /// 変更が一定時間なかった場合、変更処理を行う入力値が byte の場合の数値入力コントロール
    /// </summary>
    public class DelayedByteUpDown : DelayedNumericUpDown<byte>
    {
        /// <summary>
        /// ByteUpdown の初期化
        /// 入力値はアプリケーション全体で共通なので、 UpdateMetadate が作用するのは最初の一度目のみとなる。
        /// </summary>
        static DelayedByteUpDown()
        {
            // 値の最大最小をセットする。
            CommonNumericUpDown<byte>.UpdateMetadata(typeof(DelayedByteUpDown), 1, 0, 0xFF);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DelayedByteUpDown"/> class.
        /// </summary>
        public DelayedByteUpDown() : base(byte.Parse, decimal.ToByte, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2)
        {
        }

        /// <inheritdoc/>
        protected override byte DecrementValue(byte value, byte increment)
        {
            // Byte operands are promoted to int, so the difference can go negative without
            // wrapping: 3 - 5 = -2 fails the test and returns 0.
            if (value - increment >= 0)
            {
                return (byte)(value - increment);
            }
            else
            {
                return 0;
            }
        }

        /// <inheritdoc/>
        protected override byte IncrementValue(byte value, byte increment)
        {
            // The sum is computed in int, e.g. 250 + 10 = 260 exceeds 255, so the result is
            // clamped to byte.MaxValue rather than wrapping to 4.
            if (byte.MaxValue >= value + increment)
            {
                return (byte)(value + increment);
            }
            else
            {
                return byte.MaxValue;
            }
        }
    }
}
