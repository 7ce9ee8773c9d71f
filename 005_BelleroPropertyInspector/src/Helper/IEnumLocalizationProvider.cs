/*
 * Contract for supplying the list of EnumValueModel entries that stand for the values of enum type
 * T.
 */
using System.Collections.Generic;
using Bellero.PropertyInspector.ViewModels;

namespace Bellero.PropertyInspector.Helper
{
    public interface IEnumLocalizationProvider<T>
    {
        IList<EnumValueModel<T>> GetEnumValueModels();
    }
}
