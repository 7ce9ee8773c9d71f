/*
 * Declares a view model that wraps one logging record, which can be both read and replaced.
 */
using Bellero.DomainLayer.Interface.Models.DataLogging;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public interface IDataLoggingItemViewModel
    {
        ILoggingRecord Record { get; set; }
    }
}
