using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>An editor of a property whose value holds member properties, each shown by an editor of its own.</summary>
    public abstract class PropertyEditorItemWithChildren : PropertyEditorItem
    {
        protected PropertyEditorItemWithChildren(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
            Children = new ChildCollection(this);
        }

        /// <summary>The editors of the members; an editor added here gets this one as its parent.</summary>
        public IList<PropertyEditorItem> Children { get; }

        public override IEnumerable<PropertyEditorItem> GetChildren() => Children;

        private sealed class ChildCollection : Collection<PropertyEditorItem>
        {
            private readonly PropertyEditorItem _owner;

            public ChildCollection(PropertyEditorItem owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, PropertyEditorItem item)
            {
                item.Parent = _owner;
                base.InsertItem(index, item);
            }

            protected override void SetItem(int index, PropertyEditorItem item)
            {
                this[index].Parent = null;
                item.Parent = _owner;
                base.SetItem(index, item);
            }

            protected override void RemoveItem(int index)
            {
                this[index].Parent = null;
                base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                foreach (var item in this)
                {
                    item.Parent = null;
                }

                base.ClearItems();
            }
        }
    }

    /// <summary>An editor of a structured property (a font, a border): one editor per member.</summary>
    public class StructPropertyEditorItem : PropertyEditorItemWithChildren
    {
        public StructPropertyEditorItem(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
        }
    }

    /// <summary>An editor of a list property: one editor per element, named by its index.</summary>
    public class ListPropertyEditorItem : PropertyEditorItemWithChildren
    {
        public ListPropertyEditorItem(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
        }
    }
}
