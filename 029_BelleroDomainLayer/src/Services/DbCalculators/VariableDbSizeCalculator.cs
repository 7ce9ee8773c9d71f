/*
 * Estimates retentive storage by summing a per-type cost over every leaf of each variable tree.
 * CalculateDBSize sums the top-level variables. CalculateSize recurses through Children and
 * charges only leaves that have RetentiveEnabled set, so a structured variable contributes nothing
 * beyond its leaves. Exceptions return the total reached so far at the level where they occur.
 */
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Services.DbCalculators
{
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
                // A non-null Children collection marks a container even when it is empty. The
                // container's own RetentiveEnabled is ignored, and an empty container adds 0.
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
                // A failure partway through a child list keeps the sum of the children already
                // counted.
                return size;
            }
        }

        /// <summary>
        /// This table uses different costs from the data logging calculator's table. Unlisted types
        /// return 0.
        /// </summary>
        private int GetVariableSize(IVariable variable)
        {
            int variableSize = 0;

            switch (variable.VariableType)
            {
                case VariableTypes.BOOL:
                    variableSize = 18;
                    break;
                case VariableTypes.SINT:
                    variableSize = 22;
                    break;
                case VariableTypes.USINT:
                    variableSize = 26;
                    break;
                case VariableTypes.INT:
                    variableSize = 36;
                    break;
                case VariableTypes.UINT:
                    variableSize = 56;
                    break;
                case VariableTypes.Short:
                    variableSize = 24;
                    break;
                case VariableTypes.UShort:
                    variableSize = 22;
                    break;
                case VariableTypes.BYTE:
                    variableSize = 28;
                    break;
                case VariableTypes.WORD:
                    variableSize = 26;
                    break;
                case VariableTypes.DINT:
                    variableSize = 38;
                    break;
                case VariableTypes.DWORD:
                    variableSize = 36;
                    break;
                case VariableTypes.UDINT:
                    variableSize = 56;
                    break;
                case VariableTypes.ULINT:
                    variableSize = 56;
                    break;
                case VariableTypes.REAL:
                    variableSize = 64;
                    break;
                case VariableTypes.LREAL:
                    variableSize = 64;
                    break;
                case VariableTypes.WSTRING:
                    // WSTRING is charged 2 per declared character, so a Size of 10 gives 33.
                    variableSize = 13 + (variable.Size * 2);
                    break;
                case VariableTypes.String:
                    // String is charged 4 per declared character, so a Size of 10 gives 53.
                    variableSize = 13 + (variable.Size * 4);
                    break;
                case VariableTypes.TIME:
                    variableSize = 38;
                    break;
                case VariableTypes.LWORD:
                    variableSize = 36;
                    break;
                case VariableTypes.LINT:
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
