/*
 * Fixes the delayed numeric up-down to int. The static constructor passes 1 and the full int range
 * to UpdateMetadata. The constructor supplies parsing and ordering delegates, and stepping is
 * plain addition or subtraction.
 */
namespace BRASANO.MiviTia.Controls.UpDowns
{
    public class DelayedIntegerUpDown : DelayedNumericUpDown<int>
    {
        static DelayedIntegerUpDown()
        {
            UpdateMetadata(typeof(DelayedIntegerUpDown), 1, int.MinValue, int.MaxValue);
        }

        #region method

        #region public method

        /// <summary>
        /// decimal.ToInt32 truncates toward zero, so 2.7m becomes 2.
        /// </summary>
        public DelayedIntegerUpDown() : base(int.Parse, decimal.ToInt32, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }

        #endregion

        #region private method

        protected override int DecrementValue(int value, int increment)
        {
            return value - increment;
        }

        protected override int IncrementValue(int value, int increment)
        {
            return value + increment;
        }

        #endregion

        #endregion
    }
}
