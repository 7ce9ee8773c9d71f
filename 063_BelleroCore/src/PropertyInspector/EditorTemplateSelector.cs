using System.Windows;
using System.Windows.Controls;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>The property inspector's choice of an editor's template: the default templates of the value types that the editor providers read.</summary>
    public class EditorTemplateSelector : DataTemplateSelector
    {
        /// <summary>The selector of the designer's property inspector.</summary>
        public static EditorTemplateSelector Instance { get; } = new EditorTemplateSelector();

        /// <summary>The default editor templates (set from the inspector's resources); null until they are loaded.</summary>
        public DefaultTypeEditors DefaultTypeEditors { get; set; }
    }
}
