namespace Bellero.Core.ExplorerManagement
{
    public abstract partial class ExplorerItemViewModelBase
    {
        /// <summary>Whether <paramref name="source"/> may be dragged in this branch of the explorer; none may unless the module says so.</summary>
        public virtual bool CanDrag(ExplorerItemBase source) => false;

        /// <summary>Whether <paramref name="source"/> may be dropped on <paramref name="target"/> (at <paramref name="dropIndex"/> among its children, -1 for after it).</summary>
        public virtual bool CanDrop(ExplorerItemBase source, ExplorerItemBase target, int dropIndex = -1) => false;

        /// <summary>Moves <paramref name="source"/> to where it was dropped.</summary>
        public virtual void Drop(ExplorerItemBase source, ExplorerItemBase target, int dropIndex = -1)
        {
        }

        /// <summary>More than one item of this branch was selected.</summary>
        public virtual void OnMultipleItemSelected()
        {
        }
    }
}
