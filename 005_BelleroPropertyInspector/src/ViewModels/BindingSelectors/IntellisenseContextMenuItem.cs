using System.Collections.ObjectModel;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
    /// <summary>
    /// An entry of the expression editor's context menu: the label shown, the text it inserts into
    /// the expression (empty for a group) and the entries under it.
    /// </summary>
    public class IntellisenseContextMenuItem
    {
        public IntellisenseContextMenuItem(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }

        public ObservableCollection<IntellisenseContextMenuItem> ChildMenu { get; } = new ObservableCollection<IntellisenseContextMenuItem>();
    }
}
