/*
 * Turns a converter search string into the ids of matching converters. If SearchHelper reports a
 * wildcard in the source, it builds a regex pattern and tests it against every converter name from
 * the converter query provider. Otherwise it looks the name up directly. The returned list is
 * empty, not null, when nothing matches.
 */
namespace Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic
{
    #region USING DIRECTIVES

    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Bellero.DomainLayer.Interface.Models.Converter;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.DomainLayer.Helpers;

    #endregion USING DIRECTIVES

    #region TYPES

    internal sealed class ConverterExpressionExtractionLogic
    {
        #region METHODS

        /// <summary>
        /// Create the Data to be Bound
        /// </summary>
        /// <param name="source">Source string</param>
        /// <param name="targetService">Target Service</param>
        /// <returns>Ids of all converters whose names match the source</returns>
        public static IList<int> CreateBindingData(string source, ITargetService targetService)
        {
            IList<int> result = new List<int>();
            if (SearchHelper.HasWildChar(source))
            {
                string pattern = SearchHelper.ReplaceWildcardWithValidPattern(source);
                // Each matching converter adds its id, in the order the provider returns them, so
                // one wildcard source can yield many ids.
                foreach (IConverterData converter in targetService.ConverterService.QueryProvider.GetAllConverters().Where(x => Regex.IsMatch(x.Name, pattern)))
                {
                    result.Add(converter.Id);
                }
            }
            else
            {
                // Without a wildcard the source is used as a literal name, so at most one id is
                // returned.
                var converter = targetService.ConverterService.QueryProvider.FindByName(source);
                // A null lookup result leaves the list empty.
                if (converter != null)
                {
                    result.Add(converter.Id);
                }
            }

            return result;
        }

        #endregion METHODS
    }

    #endregion TYPES
}
