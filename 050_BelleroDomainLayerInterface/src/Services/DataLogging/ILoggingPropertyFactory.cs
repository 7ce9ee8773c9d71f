/*
 * Declares the source of property lists for data logging. It returns defaults for groups and
 * records, the full collection for all-data-logging, and shared defaults per kind, where the group
 * defaults take a group name. It can also reload the enum values of one property.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.DataLogging
{
    using System.Collections.Generic;

    public interface ILoggingPropertyFactory
    {
        IPropertyCollection GetAllDataLoggingProperties();

        IList<IProperty> GetDefaultLoggingRecordProperties();

        IList<IProperty> GetLoggingGroupDefaultProperties();

        void ReloadEnums(IProperty property);

        IList<IProperty> SharedAllDataLoggingDefaults();

        IList<IProperty> SharedLoggingGroupDefaults(string loggingGroupName);

        IList<IProperty> SharedLoggingRecordDefaults();
    }
}
