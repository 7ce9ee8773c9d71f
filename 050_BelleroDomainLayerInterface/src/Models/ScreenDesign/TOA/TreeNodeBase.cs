namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Base of the script and token trees: a node with its parent and its ordered children. Every
    /// child put in through the node or its children list gets the node as its parent.
    /// </summary>
    /// <typeparam name="T">Type of the nodes of the tree.</typeparam>
    public abstract class TreeNodeBase<T> : ITreeNode<TreeNodeBase<T>>
    {
        private IList<TreeNodeBase<T>> children;

        protected TreeNodeBase()
        {
            this.children = new ChildCollection(this);
        }

        public IList<TreeNodeBase<T>> Children
        {
            get => this.children;
            set
            {
                this.children = value;
                if (value == null)
                {
                    return;
                }

                foreach (var child in value)
                {
                    if (child != null)
                    {
                        child.Parent = this;
                    }
                }
            }
        }

        public TreeNodeBase<T> Parent { get; set; }

        public TreeNodeBase<T> AddChild(TreeNodeBase<T> child)
        {
            this.EnsureChildren().Add(child);
            if (child != null)
            {
                child.Parent = this;
            }

            return this;
        }

        public TreeNodeBase<T> ClearChildren()
        {
            if (this.children != null)
            {
                foreach (var child in this.children)
                {
                    if (child != null && child.Parent == this)
                    {
                        child.Parent = null;
                    }
                }

                this.children.Clear();
            }

            return this;
        }

        public TreeNodeBase<T> InsertChild(int index, TreeNodeBase<T> child)
        {
            this.EnsureChildren().Insert(index, child);
            if (child != null)
            {
                child.Parent = this;
            }

            return this;
        }

        public TreeNodeBase<T> RemoveChild(TreeNodeBase<T> child)
        {
            this.TryRemoveChild(child);
            return this;
        }

        public TreeNodeBase<T> RemoveOwn()
        {
            this.TryRemoveOwn();
            return this;
        }

        public bool TryRemoveChild(TreeNodeBase<T> child)
        {
            if (this.children == null || !this.children.Remove(child))
            {
                return false;
            }

            if (child != null && child.Parent == this)
            {
                child.Parent = null;
            }

            return true;
        }

        public bool TryRemoveOwn()
        {
            return this.Parent != null && this.Parent.TryRemoveChild(this);
        }

        private IList<TreeNodeBase<T>> EnsureChildren()
        {
            return this.children ?? (this.children = new ChildCollection(this));
        }

        /// <summary>
        /// Children list that makes its owner the parent of every node put in it.
        /// </summary>
        private sealed class ChildCollection : Collection<TreeNodeBase<T>>
        {
            private readonly TreeNodeBase<T> owner;

            public ChildCollection(TreeNodeBase<T> owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, TreeNodeBase<T> item)
            {
                base.InsertItem(index, item);
                if (item != null)
                {
                    item.Parent = this.owner;
                }
            }

            protected override void SetItem(int index, TreeNodeBase<T> item)
            {
                base.SetItem(index, item);
                if (item != null)
                {
                    item.Parent = this.owner;
                }
            }
        }

        /// <summary>Moves all children of this node to the end of <paramref name="newParent"/>'s children.</summary>
        public TreeNodeBase<T> MoveChildren(TreeNodeBase<T> newParent)
        {
            return this.MoveChildren(newParent, newParent.Children.Count);
        }

        /// <summary>Moves all children of this node into <paramref name="newParent"/>'s children at <paramref name="insertIndex"/>, keeping their order.</summary>
        public TreeNodeBase<T> MoveChildren(TreeNodeBase<T> newParent, int insertIndex)
        {
            var moved = this.children?.ToList() ?? new List<TreeNodeBase<T>>();
            this.children?.Clear();
            foreach (var child in moved)
            {
                newParent.InsertChild(insertIndex++, child);
            }

            return this;
        }

        /// <summary>Moves <paramref name="count"/> children of this node, from <paramref name="startIndex"/> on, to the end of <paramref name="newParent"/>'s children.</summary>
        public TreeNodeBase<T> MoveChildren(TreeNodeBase<T> newParent, int startIndex, int count)
        {
            var moved = this.Children.Skip(startIndex).Take(count).ToList();
            foreach (var child in moved)
            {
                this.children.Remove(child);
                newParent.AddChild(child);
            }

            return this;
        }
    }
}
