using System.Collections.Generic;
using System.Linq;
using Bellero.Core.PropertyInspector;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    /// <summary>The editors of a structure's members by the members' names.</summary>
    internal static class PropertyEditorItemListExtensions
    {
        /// <summary>The editor of the member <paramref name="propertyName"/>; null when no editor shows it.</summary>
        public static PropertyEditorItem GetItem(this IEnumerable<PropertyEditorItem> items, string propertyName) =>
            items?.FirstOrDefault(item => item.Context.Name == propertyName);
    }
}
