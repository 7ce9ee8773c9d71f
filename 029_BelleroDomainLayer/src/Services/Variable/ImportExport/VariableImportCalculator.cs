using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;

namespace Bellero.DomainLayer.Services.Variable.ImportExport
{
    /// <summary>
    /// Counts the variables a type name expands to from the types of an import, as
    /// VariableCountCalculator does from the project's types. A name the import does not define
    /// counts 0, so the caller falls back to the project's types.
    /// </summary>
    internal class VariableImportCalculator
    {
        private readonly VariableImportResult _result;
        private readonly VariableCountCalculator _projectCalculator;

        public VariableImportCalculator(VariableImportResult result, IVariableTypeService typeService)
        {
            _result = result;
            _projectCalculator = new VariableCountCalculator(typeService);
        }

        /// <summary>
        /// countMap keeps the counts found so far (null starts a new one).
        /// </summary>
        public int CalculateVarCount(string name, Dictionary<string, int> countMap)
        {
            countMap = countMap ?? new Dictionary<string, int>();
            if (string.IsNullOrEmpty(name))
            {
                return 0;
            }

            if (countMap.TryGetValue(name, out var known))
            {
                return known;
            }

            var type = _result.Types?.FirstOrDefault(x => x.Parent == null && x.Name == name);
            if (type == null)
            {
                return 0;
            }

            countMap[name] = 0;
            int count = 0;
            if (type.VarTypeName == UdtTypes.Array)
            {
                // Each dimension is "count:start" (or a plain count); 10 elements of a struct
                // counting 3 give 30.
                int elements = 1;
                foreach (var dimension in (type.Dimensions ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    int.TryParse(dimension.Split(':').First(), out var size);
                    elements *= size;
                }

                count = elements * ElementCount(type.ElementType, countMap);
            }
            else if (type.VarTypeName == UdtTypes.Structure)
            {
                count = type.ChildTypes.Sum(x => ElementCount(x.ElementType, countMap));
            }

            countMap[name] = count;
            return count;
        }

        /// <summary>
        /// A scalar or a type of the project counts as the project counts it (at least one).
        /// </summary>
        private int ElementCount(string elementType, Dictionary<string, int> countMap)
        {
            int count = CalculateVarCount(elementType, countMap);
            if (count == 0)
            {
                count = _projectCalculator.CalculateVarCount(elementType);
            }

            return count == 0 ? 1 : count;
        }
    }
}
