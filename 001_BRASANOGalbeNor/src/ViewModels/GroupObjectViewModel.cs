/*
 * View model for a group: a container whose scaling and arranging are driven by the object's
 * script table and by a Rescaling flag stored on the model. The flag lives in the model's
 * additional properties under "Rescaling", so everything reading that model sees it;
 * StartRescaling and EndRescaling toggle it. Resize runs the script's child-scaling function for
 * width, then height, and repeats for nested groups, while drops onto a group do nothing.
 */
using System;
using Bellero.SharedInterfaces.Interfaces;

namespace BRASANO.GalbeNor.ViewModels
{
	using System.Collections.Generic;
	using System.Linq;

	using Bellero.ScriptServices.Interfaces;
	using Bellero.ScriptServices.Interfaces.ScriptHost;

	using BRASANO.GalbeNor.Interfaces;
	using BRASANO.GalbeNor.Interfaces.Models;

	using Bellero.DomainLayer.Interface.Helpers;
	using BRASANO.MiviTia.Helpers;
	using BRASANO.MiviTia.Interfaces;
	using BRASANO.MiviTia.Interfaces.Internal;
	using BRASANO.MiviTia.Models.MouseBehavior;

	public class GroupObjectViewModel : ContainerViewModel, IGroupObjectViewModel
	{
		public int ArrangeX { get; set; }

		public int ArrangeY { get; set; }

		public void DesignTimeArrangeObject(IGraphicObjectViewModel self, IGraphicObjectViewModel child)
		{
			// Runs only when the script is a table that defines a function with this method's
			// name; otherwise the call does nothing.
			var scrPrt = Script as IScriptTable;
			if (scrPrt == null) return;
			if (scrPrt.ContainsKey(nameof(DesignTimeArrangeObject)))
			{
				scrPrt.Invoke(nameof(DesignTimeArrangeObject), self, child);
			}
		}

		public GroupObjectViewModel(IScriptAccessService script, IGraphicObjectViewModelFactory factory, IUndoRedoGroup undoRedoGroup, ILanguageInfoProvider _languageInfoProvider = null)
			: base(script, factory, undoRedoGroup, _languageInfoProvider)
		{
		}

		public GroupObjectViewModel(IPropertyObject model, IScriptAccessService script, IGraphicObjectViewModelFactory factory, IUndoRedoGroup undoRedoGroup, ILanguageInfoProvider _languageInfoProvider = null)
			: base(model, script, factory, undoRedoGroup, _languageInfoProvider)
		{
			// Only the model-based constructor resets the flag, so each group built from a model
			// starts with Rescaling false.
			model.AddOrUpdateAdditionalProperty("Rescaling", false);
		}

		public override bool IsGroupObject => true;

		/// <summary>
		/// Ending a drag on a group only redraws the ancestors selected by the Parent != null
		/// filter; no drop logic runs.
		/// </summary>
		public override void DragEnd(IGraphicObjectViewModel obj, IObjectLocation location, MouseBehaviorStateParameter state)
		{
			this.Ancestors(x => x.Parent != null)
				.ForEach(x => x.Draw());
		}

		public override void DropAdditionalHandle(IGraphicObjectViewModel obj, IObjectLocation location, IMouseBehaviorStateParameter state, Action<bool, IPropertyCollectionCore, IDictionary<string, object>> interrupter = null)
		{
		}

		public override void DropHandle(IGraphicObjectViewModel obj, IObjectLocation location, IMouseBehaviorStateParameter state)
		{
		}

		protected override void DrawHitTestArea(System.Windows.Media.DrawingContext dc)
		{
		}

		public bool Rescaling {
			get
			{
				var props = Model.GetAdditionalProperties();
				// Reads false when the model has no additional properties or no Rescaling key.
				return props != null && props.ContainsKey("Rescaling") && (bool)props["Rescaling"];
			}
			private set { Model.AddOrUpdateAdditionalProperty("Rescaling", value); }
		}

		public void EndRescaling()
		{
			Rescaling = false;
		}

		public void Resize()
		{
			var scrPrt = Script as IScriptTable;
			// Width is scaled before Height, and both calls pass this group as the target.
			if (scrPrt?.ContainsKey("ForceScaleChildrenSize") == true)
			{
				scrPrt.Invoke("ForceScaleChildrenSize", this, "Width");
				scrPrt.Invoke("ForceScaleChildrenSize", this, "Height");
			}
		
			if (GraphicObjects == null) return;
			// Only direct children that are groups are resized here, but each of them runs this
			// same method, so scaling reaches groups at any depth.
			GraphicObjects.OfType<IGroupObjectViewModel>()
				.ForEach(x => this.RecursiveResize(x));
		}

		public void StartRescaling()
		{
			this.Rescaling = true;
		}

		private void RecursiveResize(IGroupObjectViewModel subGrp)
		{
			if (subGrp == null) return;
			subGrp.Resize();
		}
	}
}
