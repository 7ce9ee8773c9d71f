using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bellero.UI.Shared.Common;

namespace Bellero.Core.ExplorerManagement
{
    /// <summary>A node of an explorer tree: the text and the icon (by name, see <see cref="IIconProvider"/>) it shows.</summary>
    public abstract class ExplorerNode : BindableBase
    {
        public abstract string DisplayName { get; }

        public abstract string IconName { get; }
    }

    /// <summary>An item of an explorer tree, below the explorer view model that roots it.</summary>
    public abstract class ExplorerItemBase : ExplorerNode
    {
        protected ExplorerItemBase(ExplorerItemViewModelBase root, ExplorerNode parent)
        {
            Root = root;
            Parent = parent;
        }

        /// <summary>The explorer view model whose tree holds this item.</summary>
        public ExplorerItemViewModelBase Root { get; set; }

        public ExplorerNode Parent { get; set; }

        /// <summary>The nodes under this one.</summary>
        public ObservableCollection<ExplorerItemBase> Children { get; } = new ObservableCollection<ExplorerItemBase>();

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        private bool _isExpanded;

        /// <summary>Whether the item is selected in the tree.</summary>
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        private bool _isSelected;

        /// <summary>Whether the user may drag the item to another place of the tree.</summary>
        public virtual bool CanDrag() => true;

        /// <summary>How an item dropped on this one is placed.</summary>
        public virtual DropMode DropMode => DropMode.Sibling;
    }

    /// <summary>How an item dropped on an explorer item is placed: beside it, or into it as into a folder.</summary>
    public enum DropMode
    {
        Sibling,
        Folder
    }

    /// <summary>The view model of one module's part of the project explorer: the root of its items.</summary>
    public abstract partial class ExplorerItemViewModelBase : ExplorerNode
    {
        protected ExplorerItemViewModelBase(IUIServiceProvider uiServiceProvider)
        {
            UiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
        }

        protected IUIServiceProvider UiServiceProvider { get; }
    }
}
