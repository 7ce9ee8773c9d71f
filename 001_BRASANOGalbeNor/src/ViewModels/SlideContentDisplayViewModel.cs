/*
 * Shows the content of one slide inside a content display: the slide number picks an entry of the
 * model's ContentIdList, and drawing resolves the parent screen before drawing that content
 * through the base class. The constructor that takes a model also creates the selection layer and
 * wires events; the other constructor does neither.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Defines;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.GalbeNor.Interfaces.Models;

namespace BRASANO.GalbeNor.ViewModels
{
	public sealed class SlideContentDisplayViewModel : AbstractContentDisplayViewModel
	{
		#region Constructor

		// スライドのインスタンス化
		public SlideContentDisplayViewModel(IPropertyObject model, IGraphicObjectViewModelFactory factory, IScriptAccessService script, IScreenService _dataAccessService, IUndoRedoGroup undoRedoGroup, ILanguageInfoProvider _languageInfoProvider = null) : base(factory, script, _dataAccessService, undoRedoGroup, _languageInfoProvider)
		{
			Model = model;
			selectLayer = new ObjectSelectLayer(this);
			InitializeEvent();
		}

		// スライド追加のためのインスタンス化
		public SlideContentDisplayViewModel(IGraphicObjectViewModelFactory factory, IScriptAccessService script, IScreenService _dataAccessService, IUndoRedoGroup undoRedoGroup, ILanguageInfoProvider _languageInfoProvider = null) : base(factory, script, _dataAccessService, undoRedoGroup, _languageInfoProvider)
		{
		}
		#endregion Constructor

		#region Methods
		/// <summary>
		/// Nothing is drawn without a theme. Otherwise the current content id, the parent screen id
		/// and the object name returned by GetParentScreenId go to SetScreen before DrawScreen.
		/// </summary>
		protected override void DrawOverride()
		{
			if (Theme == null) { return; }
			int contentId = GetCurrentContentId();

			string outObjName = string.Empty;
			int parentScreenId = GetParentScreenId(Parent, out outObjName);
			SetScreen(contentId, parentScreenId, outObjName);
			DrawScreen();
		}

		protected override int GetCurrentContentId()
		{
			var contentIds = Model.Properties["ContentIdList"] as IListProperty;
			var slideNumber = Model.Properties["SlideNumber"];
			if (slideNumber == null)
			{
				return 0;
			}
			// SlideNumber is 1-based: slide 2 reads entry index 1, and a ContentId of "15" there
			// gives 15. A missing SlideNumber, an index outside the list, a missing ContentId or
			// text that does not parse all give 0.
			var idx = (int)slideNumber - 1;
			if ((contentIds != null) && (0 <= idx) && (idx < contentIds.Count) && (contentIds[idx]["ContentId"] != null))
			{
				var objectIdList = contentIds[idx]["ContentId"].ToString();
				int id;
				int.TryParse(objectIdList, out id);
				return id;
			}
			return 0;
		}

		#endregion Methods
	}

}
