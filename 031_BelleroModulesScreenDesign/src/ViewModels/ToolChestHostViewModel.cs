/*
 * Hosts the three tool chest view models and exposes the one that matches the current
 * screen-design view. All three are created up front and the graphic chest starts active. On each
 * view change the host swaps ActiveViewModel, carries the search text over, and pushes the
 * context's script editor type to the block and script chests. Drag starts from the view go to
 * whichever chest is active.
 */
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.UI.Shared.Common;
using Prism.Commands;
using System;
using System.Windows.Input;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    //ToolChestViewModels: GraphicObjectToolChestViewModel, BlockToolChestViewModel, TextScriptToolChestViewModel
    public sealed class ToolChestHostViewModel : GlobalToolViewModelBase
    {
        /// <summary>
        /// Read from the shared context on every access. Its change notification is raised by hand
        /// in OnCurrentViewChanged.
        /// </summary>
        public ScreenDesignComponent CurrentView => ScreenDesignContext.Instance.CurrentView;

        private ToolChestViewModel _activeViewModel;
        public ToolChestViewModel ActiveViewModel
        {
            get => _activeViewModel;
            private set => SetProperty(ref _activeViewModel, value);
        }

        public GraphicObjectToolChestViewModel GraphicObjectToolChest { get; }
        public BlockToolChestViewModel BlockToolChest { get; }
        public TextScriptToolChestViewModel TextScriptToolChest { get; }
        public ICommand BeginDragDropCommand { get; }

        public ToolChestHostViewModel(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
            GraphicObjectToolChest = new GraphicObjectToolChestViewModel(uiServiceProvider);
            BlockToolChest = new BlockToolChestViewModel(uiServiceProvider);
            TextScriptToolChest = new TextScriptToolChestViewModel(uiServiceProvider);
            
            // The graphic chest stays the default until the first view-change event.
            ActiveViewModel = GraphicObjectToolChest;
            BeginDragDropCommand = new DelegateCommand<DragDropBeginEventArgs>(OnBeginDragDrop);
            ScreenDesignContext.Instance.CurrentViewChanged += OnCurrentViewChanged;
        }

        private void OnCurrentViewChanged(object sender, EventArgs e)
        {
            // Captured before switching so the newly active chest receives the same search text.
            string searchText = ActiveViewModel.SearchText;

            // Views with no mapped chest keep the current one.
            ActiveViewModel = CurrentView switch
            {
                ScreenDesignComponent.Screen => GraphicObjectToolChest,
                ScreenDesignComponent.Blocks => BlockToolChest,
                ScreenDesignComponent.Script => TextScriptToolChest,
                _ => ActiveViewModel,
            };

            // Set on both chests on every view change, whichever chest is active.
            BlockToolChest.ScriptEditorType = ScreenDesignContext.Instance.ScriptEditorType;
            TextScriptToolChest.ScriptEditorType = ScreenDesignContext.Instance.ScriptEditorType;
            OnPropertyChanged(nameof(CurrentView));

            // Note: nur 1x Textsuche für alle Themen
            ActiveViewModel.SearchText = searchText;
        }

        private void OnBeginDragDrop(DragDropBeginEventArgs e)
        {
            // The active chest builds its own payload and may decline to start the drag.
            ActiveViewModel.DoDragDrop(e);
        }

        #region GlobalToolViewModelBase

        /// <summary>
        /// Evaluates to "Toolchest", the ToString of the enum value.
        /// </summary>
        public override string Id => ToolViewType.ToString();

        /// <summary>
        /// The localized title is looked up again on every read.
        /// </summary>
        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TAB_TOOLCHEST_TITLE");

        public override GlobalView ToolViewType => GlobalView.Toolchest;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Set after base initialization has run.
            PreferredLocation = ToolPaneLocation.Right;
        }

        #endregion
    }
}
