/*
 * Keeps an object tree in step with the canvas of the active screen editor. When the view loads
 * and whenever the current screen changes, it detaches from the previous canvas, refreshes the
 * view model's selected screen, attaches to the new canvas's selection changes and copies the
 * editor's extension command bindings. Each selection change schedules one deferred pass. That
 * pass expands the tree down to the single selected element, or selects the root item when nothing
 * is selected.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Behaviors;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;
using Domain.Core.PropertySystem;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.Views {
	/// <summary>
	/// Interaction logic for ObjectListView.xaml
	/// </summary>
	public partial class ObjectListView : UserControl {
		#region ---- Constructors
		public ObjectListView() {
			InitializeComponent();

			ScreenDesignContext.Instance.CurrentScreenChanged += OnCurrentScreenChanged;

			Loaded += OnLoaded;
		}
		#endregion

		#region ---- Events
		/// <summary>
		/// The canvas whose SelectionChanged is currently handled, kept so the handler can be
		/// removed when the screen changes.
		/// </summary>
		private ScreenCanvas _screenCanvas;

		/// <see cref="ObjectListViewModel.SelectFirstScreenInternal"/>
		public void BringToView(object item){
			// Ancestor model names decide which tree nodes may expand; the set is null when the
			// item is not a GraphicVisualBase.
			var parentNames = (item as GraphicVisualBase)?.EnumerateAncestors().OfType<GraphicVisualBase>().Select(x => x.Model.Name).ToHashSet();

			// Root items always expand, and a graphic visual expands only if its model name is
			// among the ancestors. Matching is by name, so with a null set only root items pass.
			TreeViewSelectionExpansionBehavior.BringToView(Tree, item, parent => parent.DataContext is ObjectListViewRootItem || parent.DataContext is GraphicVisualBase gv && parentNames?.Contains(gv.Model.Name) == true);
		}

		private void OnLoaded(object sender, RoutedEventArgs e){
			UpdateActiveScreen();
		}

		private void OnCurrentScreenChanged(object sender, System.EventArgs e){
			UpdateActiveScreen();			
		}

		/// <summary>
		/// The most recently scheduled deferred pass; a still-pending one is aborted before a new
		/// one is queued, so only the latest runs.
		/// </summary>
		DispatcherOperation _bringIntoViewOperation;

		private void UpdateActiveScreen(){
			if(_screenCanvas != null){
				_screenCanvas.SelectionChanged -= OnScreenCanvasSelectionChanged;
			}

			if(DataContext is ObjectListViewModel vm) {
				vm.UpdateSelectedScreen();
			}
			var editor = ScreenDesignContext.Instance.GetActiveScreenEditor();
			var screenCanvas = editor?.ScreenCanvas;
			_screenCanvas = screenCanvas;
			// Bindings are cleared before the null and loaded checks, so an absent canvas or an
			// unloaded view keeps none from the previous editor.
			CommandBindings.Clear();
			if(screenCanvas == null){
				return;
			}

			// Before loading, the canvas is recorded but not subscribed; the Loaded handler
			// repeats this method to finish the setup.
			if(!IsLoaded) {
				return;
				
			}
			screenCanvas.SelectionChanged += OnScreenCanvasSelectionChanged;

			BringElementInObjectListToView();
			
			CommandBindings.AddRange(editor.GetCommandBindingsFromExtensions());
		}

		private void OnScreenCanvasSelectionChanged(object sender, NotifyCollectionChangedEventArgs e){
			BringElementInObjectListToView();
		}

		private void BringElementInObjectListToView(){
			// With more than one selected item, the tree is left as it is.
			if(!IsLoaded || _screenCanvas == null || _screenCanvas.SelectedItems.Count > 1) {
				return;
			}
			if(_bringIntoViewOperation?.Status == DispatcherOperationStatus.Pending){
				_bringIntoViewOperation.Abort();
			}

			// ContextIdle runs after higher-priority dispatcher work such as layout and rendering,
			// so the tree is updated once things settle.
			_bringIntoViewOperation = Dispatcher.InvokeAsync(BringElementInObjectListToViewCore, DispatcherPriority.ContextIdle);
		}

		private void BringElementInObjectListToViewCore(){
			// Checked again because the view, canvas or selection may have changed between
			// scheduling and execution.
			if(!IsLoaded || _screenCanvas == null || _screenCanvas.SelectedItems.Count > 1){
				return;
			}

			// The root item is the first DependencyObject in the tree's items source; with no
			// canvas selection it becomes the item brought into view.
			DependencyObject rootItem = Tree.ItemsSource?.OfType<DependencyObject>().FirstOrDefault();
			bool canvasHasSelection = _screenCanvas.SelectedItems.Count == 1;
			object currentItem = canvasHasSelection ? _screenCanvas.SelectedItems[0] : rootItem;
			
			// Replacing selection with root item if we don't have a single object actually selected in canvas
			rootItem?.SetCurrentValue(ScreenCanvas.IsSelectedProperty, !canvasHasSelection);

			if(currentItem != null) {
				BringToView(currentItem);
			}

		}
		#endregion
	}
}
