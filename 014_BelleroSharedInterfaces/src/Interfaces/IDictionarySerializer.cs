/*
 * Lets an object give its saved form as a string-keyed dictionary.
 */
using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IDictionarySerializer
    {
        IDictionary<string, object> GetSaveDictionary();
    }
}
