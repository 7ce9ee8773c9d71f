/*
 * Estimates operation log storage as 520 per SRAM record plus a fixed 2558, counted only when the
 * alarm service's operation log group exists and is enabled; otherwise 0. A missing property key
 * or a wrongly typed value fails the cast and also yields 0.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Services.DbCalculators
{
    internal class OperationLogDbSizeCalculator : Bellero.DomainLayer.Interface.IDbSizeCalculator
    {
        public double CalculateDBSize(ITargetService targetService)
        {
            double size = 0;

            try
            {
                // AlarmService itself is not null-conditional; a null one throws and is caught,
                // giving 0.
                var operationLogGroup = targetService?.AlarmService.OperationLogGroup;

                if (operationLogGroup != null)
                {
                    bool isOperationLogEnabled = (bool)operationLogGroup.Properties["Operation Log;Enabled"];
                    int sramRecords = (int)operationLogGroup.Properties["Operation Log;SRAMRecords"];
                    if (isOperationLogEnabled)
                    {
                        // Example: 1000 SRAM records give 522558.
                        size = (520 * sramRecords) + 2558;
                    }
                }

                return size;
            }
            catch
            {
                return size;
            }
        }
    }
}
