/*
 * Turns a count of completed steps against a fixed total into a whole-number percentage for a
 * progress dialog.
 */
using Bellero.DomainLayer.Interfaces.Helper;

namespace Bellero.DomainLayer.Helpers.ScreenDesign
{
    /// <summary>
    /// 進捗ダイアログ用計算クラス
    /// </summary>
    internal class ProgressCounter : IProgressCounter
    {
        private int current;

        private int totalcount;

        public ProgressCounter(int initialtotal)
        {
            totalcount = initialtotal;
        }

        public int ProgressCurrent
        {
            get
            {
                var totaldouble = (double)totalcount;
                // The result is truncated toward zero: with a total of 3 and one Inc call, 1/3*100
                // = 33.3 gives 33.
                return (int)((current / totaldouble) * 100);
            }
        }

        public void Inc()
        {
            current++;
        }
    }
}
