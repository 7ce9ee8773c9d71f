/*
 * Connects a ScreenEditor control to the ScreenViewModel in its data context. The constructor sets
 * up the editor extensions, which are an element factory, editor commands and an undo stack. On
 * each data context change the view hands the editor to the new view model, tracks its property
 * changes, sizes the canvas to the current target resolution and rebuilds the root visual. Loading
 * installs the extensions' command bindings and ties the undo stack to the screen id.
 * UpdateCurrentScreen registers the editor with the shared ScreenDesignContext once the canvas is
 * loaded and has a root, and runs pending selection only for the active screen. Ctrl key presses
 * go to the zoom and pan controller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;
using Bellero.Core.Controls;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Modules.ScreenDesign.ViewModels.Commands;
using Bellero.Shared.Extensions;
using BRASANO.Core.GraphicObjects;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Interaction logic for ScreenView.xaml
    /// </summary>
    public partial class ScreenView : ScreenSpecificView
    {
        private readonly IDomainServiceProvider _serviceProvider;
        private IEditorExtensions _extensions;

        public ScreenView(IDomainServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
            InitializeComponent();

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;

            // GetExtensions caches its result, so each view keeps one extension set.
            ScreenEditor.Extensions = GetExtensions();
            ScreenEditor.ScreenCanvas.RootElementChanged += OnRootElementChanged;

            DataContextChanged += OnDataContextChanged;

            KeyDown += ScreenView_KeyDown;

            // Covers a data context present at construction; it returns early when there is no
            // ScreenViewModel yet.
            UpdateDataContext();
        }

        private void ScreenView_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Ctrl combinations reach the zoom controller; other keys are left alone here.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                return;

            ApplyZoomFromKeyBoard(e);
        }

        private void ApplyZoomFromKeyBoard(KeyEventArgs e)
        {
            ScreenEditor.ScreenCanvas.ZoomPanController.HandleKeyDown(e);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ScreenViewModel oldViewModel)
            {
                // The old view model loses its editor reference and its handler, so it stops
                // driving this view.
                oldViewModel.EditorControl = null;
                oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }
            UpdateDataContext();
        }

        private void UpdateDataContext()
        {
            if (!(DataContext is ScreenViewModel viewModel))
                return;

            viewModel.EditorControl = ScreenEditor;
            // Removing before adding keeps one subscription when the same view model is applied
            // again.
            viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            viewModel.PropertyChanged += OnViewModelPropertyChanged;
            var (width, height) = ScreenDesignContext.Instance.CurrentTargetResolution;
            ScreenEditor.ScreenCanvas.ScreenWidth = width;
            ScreenEditor.ScreenCanvas.ScreenHeight = height;
            ShowRootContainer(viewModel);
            UpdateCurrentScreen();
        }

        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ScreenViewModel.IsActive))
            {
                UpdateCurrentScreen();
            }
            else if (e.PropertyName == nameof(ScreenViewModel.RootContainer))
            {
                ShowRootContainer((ScreenViewModel)sender);
            }
        }

        /// <summary>
        /// Puts the visual of the screen's root container (with the objects in it) on the canvas in place of the one shown
        /// before; the canvas takes it as its root, and the screen is then registered.
        /// </summary>
        private void ShowRootContainer(ScreenViewModel viewModel)
        {
            // Cleared even when RootContainer is not a GraphicObject, which leaves the canvas
            // empty.
            ScreenEditor.ScreenCanvas.Children.Clear();
            if (viewModel.RootContainer is GraphicObject root)
            {
                ScreenEditor.ScreenCanvas.Children.Add(GraphicObjectFactory.CreateVisual(root));
            }
        }

        private void OnRootElementChanged(object sender, EventArgs e)
        {
            // Root changes before load are skipped; OnLoaded calls UpdateCurrentScreen itself.
            if (IsLoaded)
            {
                UpdateCurrentScreen();
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Cleared on unload and rebuilt in OnLoaded, so repeated load cycles do not stack
            // duplicate bindings.
            CommandBindings.Clear();
            ((ScreenViewModel)DataContext).ViewUnLoaded();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CommandBindings.Clear();
            CommandBindings.AddRange(ScreenEditor.GetCommandBindingsFromExtensions());
            var screenViewModel = (ScreenViewModel)DataContext;

            UpdateCurrentScreen();

            // Only the concrete provider gets the screen id, which ties its undo history to this
            // screen.
            if (ScreenEditor.ScreenCanvas.GetExtension<IUndoRedoStackProvider>() is UndoRedoStackProvider stackProvider)
                stackProvider.ScreenUniqueId = screenViewModel.ScreenUniqueId;

            screenViewModel.ViewLoaded();
        }

        private void UpdateCurrentScreen()
        {
            var viewModel = (ScreenViewModel)DataContext;

            // Both OnLoaded and OnRootElementChanged call back here, so a screen skipped now is
            // registered on the later call.
            if (ScreenEditor.ScreenCanvas.RootElement == null || !ScreenEditor.ScreenCanvas.IsLoaded)
                return;

            // Registration happens for inactive screens too; only pending selection waits for
            // IsActive.
            ScreenDesignContext.Instance.AddOpenedScreen(ScreenEditor, viewModel.ScreenUniqueId);

            if (!viewModel.IsActive)
                return;

            viewModel.PerformPendingSelection();
        }

        private IEditorExtensions GetExtensions()
        {
            if (_extensions != null)
                return _extensions;

            var extensions = new EditorExtensions();
            // The element factory comes from the service provider, while the other two extensions
            // are built directly.
            var elementFactory = _serviceProvider.CreateInstance<ElementFactory>();

            extensions.RegisterExtension<IElementFactory>(elementFactory);
            extensions.RegisterExtension<IEditorCommands>(new ScreenEditorCommands());
            extensions.RegisterExtension<IUndoRedoStackProvider>(new UndoRedoStackProvider());

            _extensions = extensions;

            return _extensions;
        }
    }
}
