/*
 * Evaluates a comparison between two integers where the operator arrives as text: one of >, >=, <,
 * <=, == or !=.
 */
namespace Bellero.DomainLayer.Helpers.Extensions
{
    /// <summary>
    /// 比較用演算子のエクステンション
    /// </summary>
    public static class OperatorExtension
    {
        /// <summary>
        /// 文字列利用した比較
        /// </summary>
        /// <param name="logic">比較用の文字列</param>
        /// <param name="firstOperand">比較する1値目</param>
        /// <param name="secondOperand">比較する2値目</param>
        /// <returns>比較結果</returns>
        public static bool Operator(this string logic, int firstOperand, int secondOperand)
        {
            // Matching is exact and case-sensitive with no trimming. Any other text, including "
            // >" or null, falls to default and yields false; ">=".Operator(3, 3) is true.
            switch (logic)
            {
                case ">":
                    return firstOperand > secondOperand;
                case ">=":
                    return firstOperand >= secondOperand;
                case "<":
                    return firstOperand < secondOperand;
                case "<=":
                    return firstOperand <= secondOperand;
                case "==":
                    return firstOperand == secondOperand;
                case "!=":
                    return firstOperand != secondOperand;
                default:
                    return false;
            }
        }
    }
}
