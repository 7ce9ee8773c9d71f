using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Services.DbCalculators
{
    /// <summary>
    /// Only retentive leaf variables count. Structured variables are walked through their children.
    /// </summary>
    internal class VariableDbSizeCalculator : Bellero.DomainLayer.Interface.IDbSizeCalculator
    {
        public double CalculateDBSize(ITargetService targetService)
        {
            double size = 0;

            try
            {
                var variables = targetService?.VariableService?.Variables?.ToArray();

                if (variables != null)
                {
                    foreach (var variable in variables)
                    {
                        size += CalculateSize(variable);
                    }
                }

                return size;
            }
            catch
            {
                return size;
            }
        }

        private double CalculateSize(IVariable variable)
        {
            double size = 0;
 
            try
            {
                // A variable that has children is never counted itself, even if it is retentive.
                // Only its descendants are counted.
                if (variable.Children != null)
                {
                    foreach (var childVariable in variable.Children.ToArray())
                    {
                        size += CalculateSize(childVariable);
                    }
                }
                else
                {
                    if (variable.RetentiveEnabled)
                    {
                        size += GetVariableSize(variable);
                    }
                }

                return size;
            }
            catch
            {
                return size;
            }
        }

        /// <summary>
        /// These are retained storage costs per type. Unlisted types count as zero.
        /// </summary>
        private int GetVariableSize(IVariable variable)
        {
            int variableSize = 0;

            switch (variable.VariableType)
            {
                case VariableTypes.Bool:
                    variableSize = 18;
                    break;
                case VariableTypes.SInt:
                    variableSize = 22;
                    break;
                case VariableTypes.USInt:
                    variableSize = 26;
                    break;
                case VariableTypes.Int:
                    variableSize = 36;
                    break;
                case VariableTypes.UInt:
                    variableSize = 56;
                    break;
                case VariableTypes.Short:
                    variableSize = 24;
                    break;
                case VariableTypes.UShort:
                    variableSize = 22;
                    break;
                case VariableTypes.Byte:
                    variableSize = 28;
                    break;
                case VariableTypes.Word:
                    variableSize = 26;
                    break;
                case VariableTypes.DInt:
                    variableSize = 38;
                    break;
                case VariableTypes.DWord:
                    variableSize = 36;
                    break;
                case VariableTypes.UDInt:
                    variableSize = 56;
                    break;
                case VariableTypes.ULInt:
                    variableSize = 56;
                    break;
                case VariableTypes.Float:
                    variableSize = 64;
                    break;
                case VariableTypes.LReal:
                    variableSize = 64;
                    break;
                case VariableTypes.WString:
                    // Wide strings cost 2 per character and narrow strings 4, on top of 13. For
                    // example, a String of size 10 gives 53.
                    variableSize = 13 + (variable.Size * 2);
                    break;
                case VariableTypes.String:
                    variableSize = 13 + (variable.Size * 4);
                    break;
                case VariableTypes.IEC_TIME:
                    variableSize = 38;
                    break;
                case VariableTypes.LWord:
                    variableSize = 36;
                    break;
                case VariableTypes.LInt:
                    variableSize = 36;
                    break;
                case VariableTypes.LTime:
                    variableSize = 36;
                    break;
            }

            return variableSize;
        }
    }
}
