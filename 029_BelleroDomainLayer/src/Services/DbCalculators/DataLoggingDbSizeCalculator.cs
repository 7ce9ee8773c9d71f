/*
 * Estimates the database space data logging needs. Each logging group is costed as the summed
 * value sizes of its logged variables plus 43, multiplied by the group's MaxRecord, plus 2048. One
 * further 2048 is added for the whole set whenever at least one group exists. A record's size
 * comes from looking its variable up by name, with ".Value" stripped, in the target's
 * VariableService and mapping the variable's type to a fixed cost. Each level catches its own
 * exceptions and returns whatever it had accumulated.
 */
using System;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Services.DbCalculators
{
    internal class DataLoggingDbSizeCalculator : Bellero.DomainLayer.Interface.IDbSizeCalculator
    {
        public double CalculateDBSize(ITargetService targetService)
        {
            double size = 0;

            try
            {
                // A null or empty group collection returns 0, without the shared 2048 base.
                var groups = targetService?.DataLoggingService?.GetLoggingGroups();

                if (groups != null && groups.Any())
                {
                    foreach (var group in groups.ToArray())
                    {
                        size += CalculateGroupSize(group, targetService);
                    }

                    // The shared base is added once, after every group has been summed.
                    size += 2048;
                }

                return size;
            }
            catch
            {
                return size;
            }
        }

        private double CalculateGroupSize(Bellero.DomainLayer.Interface.Models.DataLogging.ILoggingGroup group, ITargetService targetService)
        {
            double size = 0;

            try
            {
                var records = group.LoggingRecords?.ToArray();

                if (records != null)
                {
                    foreach (var record in records)
                    {
                        size += CalculateRecordSize(record, targetService);
                    }
                }

                // The 43 per-record overhead is added even when a group has no records.
                size += 43;
                // Example: records totalling 10 with MaxRecord 100 give (10 + 43) * 100 + 2048 =
                // 7348.
                size = (size * group?.MaxRecord ?? 0) + 2048;

                return size;
            }
            catch
            {
                // An exception before scaling returns the unscaled partial sum, without the
                // MaxRecord factor or the 2048.
                return size;
            }
        }

        private double CalculateRecordSize(Bellero.DomainLayer.Interface.Models.DataLogging.ILoggingRecord record, ITargetService targetService)
        {
            double size = 0;

            try
            {
                // A variable name that cannot be found resolves to null and counts as 0. A null
                // VariableName throws, is caught, and also counts as 0.
                var variable = targetService?.VariableService?.GetVariableByName(record.VariableName.Replace(".Value", string.Empty));

                if (variable != null)
                {
                    size = GetVariableSize(variable);
                }

                return size;
            }
            catch
            {
                return size;
            }
        }

        /// <summary>
        /// Maps a variable type to its fixed per-value logging cost. Types not listed return 0.
        /// </summary>
        private int GetVariableSize(Bellero.DomainLayer.Interface.Models.Variable.IVariable variable)
        {
            int variableSize = 0;

            switch (variable.VariableType)
            {
                case VariableTypes.BOOL:
                    variableSize = 2;
                    break;
                case VariableTypes.SINT:
                    variableSize = 4;
                    break;
                case VariableTypes.USINT:
                    variableSize = 5;
                    break;
                case VariableTypes.INT:
                    variableSize = 12;
                    break;
                case VariableTypes.UINT:
                    variableSize = 22;
                    break;
                case VariableTypes.Short:
                    variableSize = 4;
                    break;
                case VariableTypes.UShort:
                    variableSize = 5;
                    break;
                case VariableTypes.BYTE:
                    variableSize = 4;
                    break;
                case VariableTypes.WORD:
                    variableSize = 5;
                    break;
                case VariableTypes.DINT:
                    variableSize = 6;
                    break;
                case VariableTypes.DWORD:
                    variableSize = 12;
                    break;
                case VariableTypes.UDINT:
                    variableSize = 22;
                    break;
                case VariableTypes.ULINT:
                    variableSize = 22;
                    break;
                case VariableTypes.REAL:
                    variableSize = 10;
                    break;
                case VariableTypes.LREAL:
                    variableSize = 10;
                    break;
                case VariableTypes.WSTRING:
                case VariableTypes.String:
                    // Strings cost their declared Size plus 2, so a Size of 20 gives 22.
                    variableSize = variable.Size + 2;
                    break;
                case VariableTypes.TIME:
                    variableSize = 6;
                    break;
                case VariableTypes.LWORD:
                    variableSize = 6;
                    break;
                case VariableTypes.LINT:
                    variableSize = 6;
                    break;
                case VariableTypes.LTime:
                    variableSize = 6;
                    break;
            }

            return variableSize;
        }
    }
}
