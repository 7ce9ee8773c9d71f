/*
 * Reduces a dotted name to the text after its last dot, so "A.B.Speed" gives "Speed", and a name
 * without dots comes back whole.
 */
using System.Text.RegularExpressions;

namespace Bellero.DomainLayer.Services.Variable.ImportExport.Model
{
    public static class VariableNameNormalizer
    {
        public static string Normalizer(string name)
        {
            var match = regex.Match(name);
            if (match.Success)
            {
                return match.Value;
            }
            return name;
        }

        static readonly Regex regex = new Regex("[^.]*$");
    }
}
