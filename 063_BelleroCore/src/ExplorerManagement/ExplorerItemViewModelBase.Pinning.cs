namespace Bellero.Core.ExplorerManagement
{
    public abstract partial class ExplorerItemViewModelBase
    {
        private bool _isPinned;

        /// <summary>Whether the user pinned the branch, so the explorer keeps it in view; closing the project unpins it.</summary>
        public bool IsPinned
        {
            get => _isPinned;
            set => SetProperty(ref _isPinned, value);
        }
    }
}
