using System;
using System.Collections.Generic;
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.TabManagement
{
    /// <summary>A view that lists the global tools (properties, toolbox, ...) shown while it is active.</summary>
    public interface IRequiresGlobalTools
    {
        HashSet<GlobalView> ApplicableGlobalTools { get; }
    }

    /// <summary>A document that may refuse to close, for example while it holds unsaved data.</summary>
    public interface ICanCloseDocument
    {
        bool CanClose { get; }
    }

    /// <summary>The view models shown in the shell's docking area: whether they are active, selected and open.</summary>
    public abstract class DockedViewModelBase : ViewModelBase
    {
        private bool _isActive;
        private bool _isSelected;

        protected DockedViewModelBase(IUIServiceProvider uiServiceProvider)
        {
            UiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
        }

        protected IUIServiceProvider UiServiceProvider { get; }

        public virtual string DisplayName => GetType().Name;

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>Set once the view was closed (not only hidden); a later activation opens it again.</summary>
        public bool IsClosed { get; private set; }

        public void Deactivate(bool close)
        {
            IsActive = false;
            IsSelected = false;
            IsClosed = close;
            OnDeactivated(close);
        }

        protected virtual void OnDeactivated(bool close)
        {
        }
    }

    /// <summary>A document tab of the shell: it edits one store and names the global tools that go with it.</summary>
    public abstract class DocumentViewModelBase : DockedViewModelBase, IDocument, IRequiresGlobalTools
    {
        protected DocumentViewModelBase(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
        }

        public virtual HashSet<GlobalView> ApplicableGlobalTools { get; } = new HashSet<GlobalView>();

        public StoreInfo StoreInfo { get; private set; }

        /// <summary>The document became the active tab of the given store.</summary>
        public void Activate(StoreInfo storeInfo)
        {
            StoreInfo = storeInfo;
            IsActive = true;
            IsSelected = true;
            OnActivate();
            IsActivatedAtleastOnce = true;
        }

        /// <summary>Whether the document was the active tab before (false while it is activated the first time).</summary>
        protected bool IsActivatedAtleastOnce { get; private set; }

        /// <summary>The document became the active tab.</summary>
        protected virtual void OnActivate()
        {
        }

        public virtual void OnUserActivatedNotification()
        {
        }

        /// <summary>Whether a change of project objects concerns what this document shows.</summary>
        public abstract bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs);

        /// <summary>Whether this document is the one that shows and edits the given object.</summary>
        public abstract bool IsObjectHandled(PropertyObject currentObject);
    }

    /// <summary>A tool pane of the shell, shown at its preferred side.</summary>
    public abstract class ToolViewModelBase : DockedViewModelBase, ITool, IApplicationLanguageChangeImpacted
    {
        private bool _isVisible;
        private bool _isInitialized;

        protected ToolViewModelBase(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
        }

        public virtual string Id => GetType().FullName;

        public virtual ToolPaneLocation PreferredLocation { get; protected set; } = ToolPaneLocation.Left;

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        /// <summary>The height the pane asks for when it is docked at the top or the bottom.</summary>
        public virtual double PreferredHeight => double.NaN;

        public void Activate()
        {
            if (!_isInitialized)
            {
                _isInitialized = true;
                OnInitialize();
            }

            IsVisible = true;
            OnActivate();
        }

        /// <summary>The tool's commands, made by the view model's constructor.</summary>
        protected virtual void InitializeCommands()
        {
        }

        /// <summary>The tool was shown.</summary>
        protected virtual void OnActivate()
        {
        }

        /// <summary>The tool was hidden or (<paramref name="close"/>) closed.</summary>
        protected virtual void OnDeactivate(bool close)
        {
        }

        public virtual void OnApplicationLanguageChanged() => OnPropertyChanged(nameof(DisplayName));

        /// <summary>The pane was closed (not only hidden).</summary>
        protected virtual void OnClose(object context)
        {
        }

        protected override void OnDeactivated(bool close)
        {
            OnDeactivate(close);
            if (close)
            {
                OnClose(null);
            }
        }

        /// <summary>Runs once, when the tool is shown the first time.</summary>
        protected virtual void OnInitialize()
        {
        }
    }

    /// <summary>A tool that several documents share (properties, toolbox, ...): the active document decides whether it shows.</summary>
    public abstract class GlobalToolViewModelBase : ToolViewModelBase, IApplicationLanguageChangeImpacted
    {
        protected GlobalToolViewModelBase(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
        }

        public virtual GlobalView ToolViewType { get; protected set; }
    }
}
