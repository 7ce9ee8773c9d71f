/*
 * Computes how many variables a type expands to by recursing through array element types and
 * structure members, and can answer the same question for a pending edit. An optional map of names
 * to counts overrides an array's element count or adds to a structure's total. An optional map of
 * names to old/new element types swaps one element type during the walk, and
 * VariableApplicationLimit compares a calculator built with such a map against a plain one.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;

namespace Bellero.DomainLayer.Services.Variable
{
    public class VariableCountCalculator
    {
        private readonly IVariableTypeService _typeService;
        private readonly Dictionary<string, int> _arrayCountMapt;
        private readonly Dictionary<string, KeyValuePair<string, string>> _typeMap;
        private Dictionary<string, int> CountMap;

        public VariableCountCalculator(IVariableTypeService typeService)
        {
            _typeService = typeService;
            CountMap = new Dictionary<string, int>();
        }

        public VariableCountCalculator(IVariableTypeService typeService, Dictionary<string, int> arrayCountMap)
            : this(typeService)
        {
            _typeService = typeService;
            _arrayCountMapt = arrayCountMap;
        }

        public VariableCountCalculator(IVariableTypeService typeService, Dictionary<string, KeyValuePair<string, string>> typeMap)
            : this(typeService)
        {
            _typeService = typeService;
            _typeMap = typeMap;
        }

        private int CalculateArrayCount(string name)
        {
            IVariableType parent = _typeService.GetVariableTypeByName(name);
            int childCount = CalculateVarCount(GetElementTypeName(parent));
            int count = 1;
            // On a miss, TryGetValue resets count to 0, and int.TryParse leaves it at 0 when
            // ArrayNoOfElements is not a number, so such an array counts as zero variables.
            if (_arrayCountMapt == null || !_arrayCountMapt.TryGetValue(name, out count))
            {
                int.TryParse(parent.ArrayNoOfElements, out count);
            }

            // e.g. 4 elements of a structure with three basic members gives 4 * 3 = 12.
            return count * childCount;
        }

        private string GetElementTypeName(IVariableType variableType)
        {
            KeyValuePair<string, string> typeMapping;
            // The substitution applies only when the mapping's old type matches the stored element
            // type, so a type already changed elsewhere keeps its own element type.
            if (_typeMap != null 
                && _typeMap.TryGetValue(variableType.Name, out typeMapping) 
                && variableType.ElementTypeName == typeMapping.Key)
            {
                return typeMapping.Value;
            }

            return variableType.ElementTypeName;
        }

        private int CalculateStructCount(string name)
        {
            IVariableType parent = _typeService.GetVariableTypeByName(name);
            int count = 0;
            if (parent.Children.Any())
            {
                foreach (IVariableType child in parent.Children)
                {
                    count += CalculateVarCount(GetElementTypeName(child));
                }
            }

            int number = 0;
            // A mapped number for a structure is added to its member total, which models a new
            // member of that size.
            if(_arrayCountMapt != null && _arrayCountMapt.TryGetValue(name, out number))
            {
                count += number;
            }
            return count;
        }

        public int CalculateVarCount(string name)
        {
            int numberOfVariables = 0;
            IVariableType udtType = _typeService.GetVariableTypeByName(name);
            // A name unknown to the type service is treated as a basic type worth one variable.
            if (udtType == null)
            {
                return 1;
            }

            if (udtType.VarTypeName == UdtTypes.Array)
            {
                numberOfVariables += CalculateArrayCount(udtType.FullName);           
            }
            else if (udtType.VarTypeName == UdtTypes.Structure)
            {
                numberOfVariables += CalculateStructCount(udtType.FullName);                
            }
    
            // Known types that are neither array nor structure fall through with 0.
            return numberOfVariables;
        }
    }
}
