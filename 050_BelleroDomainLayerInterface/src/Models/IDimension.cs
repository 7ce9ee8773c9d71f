/*
 * One array dimension with From, To and Count, saved as a dictionary.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models
{
    public interface IDimension
    {
        int Count { get; }

        int From { get; }

        int To { get; }

        IDictionary<string, object> GetSaveDictionary();
    }
}
