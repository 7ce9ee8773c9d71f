/*
 * An undoable command that either groups selected screen objects under a group object or ungroups
 * them. The isUngroup flag decides which direction Redo takes, and Undo does the other.
 * PerformGroup and PerformUnGroup each run between BeginOperation and EndOperation, which suspend
 * arranging and show progress. Each then turns off the rescaling state and selects either the
 * group or its former children. The children's bounds are captured once, when the command is
 * built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using Microsoft.Practices.Unity;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.ScreenDesign.ScreenUndoableCommands
{
	public class GroupCommand : UndoableCommand
	{
		/// <summary>
		/// These are snapshots taken at construction, so their bounds reflect the positions before
		/// any group or ungroup ran.
		/// </summary>
		private IEnumerable<GraphicObjectBounds> _graphicObjects;
		private IPropertyObject _groupObject;
		private bool _isUngroup;
		private IPropertyObject _parent;
		private readonly IResourceService _resourceService;
		private readonly IScreenOperation _screenOperation;

		public GroupCommand(IPropertyObject groupObject, IPropertyObject parent, IScreenOperation screenOperation, IEnumerable<IGraphicObjectViewModel> selectedObjects, bool isUngroup, IResourceService resourceService)
		{
			this._parent = parent;
			this._groupObject = groupObject;
			this._screenOperation = screenOperation;
			this._isUngroup = isUngroup;
			this._resourceService = resourceService;
			this._graphicObjects = CreateGraphicObjects(selectedObjects);
		}

		/// <summary>
		/// Returns true only when the other command is a GroupObjectRescaleCommand; every other
		/// command type gives false.
		/// </summary>
		public override bool MergeWith(UndoableCommand cmd)
		{
			return cmd is GroupObjectRescaleCommand;
		}

		protected override void ConcreteRedo()
		{
			if (this._isUngroup)
			{
				this.PerformUnGroup();
				Select(_graphicObjects.Select(x => x.Context.Model).ToObservableCollection());
			}
			else
			{
				this.PerformGroup();
				Select(new ObservableCollection<IPropertyObject> { this._groupObject });
			}
			// Rescaling is turned on during the operation and always reset here, after the
			// selection has changed.
			SetRescalingState(false);
		}

		protected override void ConcreteUndo()
		{
			if (this._isUngroup)
			{
				this.PerformGroup();
				Select(new ObservableCollection<IPropertyObject> { this._groupObject });
			}
			else
			{
				this.PerformUnGroup();
				Select(_graphicObjects.Select(x => x.Context.Model).ToObservableCollection());
			}
			SetRescalingState(false);
		}

		/// <summary>
		/// A null selection gives an empty list. ToList fixes each rectangle from x, y, ActualWidth
		/// and ActualHeight at this moment.
		/// </summary>
		static IEnumerable<GraphicObjectBounds> CreateGraphicObjects(IEnumerable<IGraphicObjectViewModel> objects)
		{
			if (objects == null)
				return new List<GraphicObjectBounds>();
			return objects.Select(o => new GraphicObjectBounds
							 {
								 Bounds = new Rect(o.x, o.y, o.ActualWidth, o.ActualHeight),
								 Context = o
							 }).ToList();
		}

		private void BeginOperation(string action)
		{
			var viewModel = this._screenOperation.ScreenInformation as IScreenEditorViewModel;
			if (viewModel != null)
			{
				// Arranging is suspended before the early return below, so it is set even when no
				// new progress is started; EndOperation, called from finally, always clears it.
				viewModel.IsArrangeSuspended = true;
			}

			var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
			var progressService = container?.Resolve<IProgressService>();

			if (progressService.IsRunning)
				return;

			var title = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + action);
			var content = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.CrossReferenceLocalizationAssembly + "CROSSREFERENCE_SEARCHING") ?? string.Empty;

			// Line breaks in the localized text are flattened to one line: "A\r\nB" becomes "A B",
			// and "A\nB" also becomes "A B".
			if (content.Contains("\r"))
				content = content.Replace("\r", " ").Replace("\n", string.Empty);
			else
				content = content.Replace("\n", " ");

			progressService?.StartProgress(title, content.Trim(), true);
		}

		private void EndOperation()
		{
			var viewModel = _screenOperation.ScreenInformation as IScreenEditorViewModel;
			if (viewModel != null)
			{
				viewModel.IsArrangeSuspended = false;
			}

			var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
			var progressService = container?.Resolve<IProgressService>();

			progressService?.EndProgress();
		}

		private void PerformGroup()
		{
			try
			{
				BeginOperation("CMB_UNDOSTACK_GROUPOBJECTS");

				// The group goes at the highest position any child holds in the parent. For
				// example, children at 2 and 5 put the group at 5. A child not found (-1) never
				// raises the index, so it stays at 0.
				int index = 0;
				_graphicObjects.Where(x => x.Context.Parent != null)
						.ForEach(x =>
						{
							// Find the index of the last object to appear in the Z-order.
							// We will always want to position the group behind the object it was created for.
							if (this._parent.PropertyObjects.IndexOf(x.Context.Model) > index)
								index = this._parent.PropertyObjects.IndexOf(x.Context.Model);
						});

				// Add the group to the index that refers to the last find graphicObject
				// The underlying objects will be added to the group below.
				_parent.Insert(index, this._groupObject);

				// Only children that still have a parent are moved, using the same filter as the
				// index search above.
				_graphicObjects.Where(x => x.Context.Parent != null)
						.ForEach(x =>
						{
							GroupHelper.AddChildToGroup(this._groupObject, x.Context, this._screenOperation);
						});

				// Rescaling is on while GroupHelper.UpdateLayout uses the captured bounds to lay
				// out the group.
				SetRescalingState(true);
				GroupHelper.UpdateLayout(this._groupObject, this._graphicObjects);

				// Each child is given an original-position property and its resource is refreshed.
				// The group then gets its own property, flagged true.
				foreach (IPropertyObject child in this._groupObject.PropertyObjects)
				{
					GroupHelper.AddOriginalPositionProperty(child, this._screenOperation, false);
					this._resourceService.UpdateResource(child);
				}

				GroupHelper.AddOriginalPositionProperty(this._groupObject, this._screenOperation, true);
			}
			finally
			{
				this.EndOperation();
			}
		}

		private void PerformUnGroup()
		{
			try
			{
				BeginOperation("CMB_UNDOSTACK_UNGROUPOBJECTS");
				SetRescalingState(true);

				// Remove the group from the parent and add the child models 
				// in the same Z-index location the group was.
				var index = this._parent.PropertyObjects.IndexOf(this._groupObject);

				// PropertyObjects is copied with ToList on every pass to read the current count
				// and child.
				for (int i = 0; i < this._groupObject.PropertyObjects.ToList().Count; i++)
				{
					var child = this._groupObject.PropertyObjects.ToList()[i];
					GroupHelper.RemoveOriginalPositionProperty(child, false);
					GroupHelper.RetainLayout(child, this._groupObject);
					this._resourceService.UpdateResource(child);

					this._parent.Insert(index + i, child);
				}

				GroupHelper.RemoveOriginalPositionProperty(this._groupObject, true);
				// The group is emptied and taken out of the parent only after every child has been
				// reinserted, so the index read above stays valid during the loop.
				this._groupObject.PropertyObjects.Clear();
				this._parent.PropertyObjects.Remove(this._groupObject);
			}
			finally
			{
				this.EndOperation();
			}
		}

		private void Select(ObservableCollection<IPropertyObject> selectedObjects)
		{
			// The old selection is cleared first, so only the given objects remain selected; they
			// are passed as a new collection.
			this._screenOperation.ScreenInformation.UnselectAllObjects();
			this._screenOperation.ScreenInformation.SelectObject(new ObservableCollection<IPropertyObject>(selectedObjects));
		}

		private void SetRescalingState(bool rescaling)
		{
			IGraphicObjectViewModel groupViewModel = GraphicObjectHelper.FindViewModel(this._screenOperation.ScreenInformation.SelectedScreenViewModel, this._groupObject);
			// If no view model is found for the group, null is passed on rather than a list of
			// descendants.
			GraphicObjectHelper.SetRescalingState(groupViewModel?.DescendantsAndSelf(), rescaling);
		}
	}
}
