/*
 * Represents a web browser object in the designer, drawn as a placeholder: a filled, outlined
 * rectangle of the object's actual size with the label "Web Browser" at the top left. Its Settings
 * come from a script global table, not from the object's own properties.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.Regions;
using BRASANO.MiviTia.Defines;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Models.MouseBehavior;
using BRASANO.GalbeNor.Interfaces.Models;
using BRASANO.GalbeNor.Models;

namespace BRASANO.GalbeNor.ViewModels
{
	public sealed class WebBrowserViewModel : AbstractGraphicObjectViewModel
	{
		IScreenService dataAccessService;
		private IGraphicObjectViewModelFactory graphicObjectViewModelFactory;

		/// <summary>
		/// Creates an empty child collection and keeps the screen service and the factory; the
		/// constructor that takes a model chains here and then sets Model.
		/// </summary>
		public WebBrowserViewModel(IGraphicObjectViewModelFactory factory, IScriptAccessService script, IScreenService _dataAccessService, ILanguageInfoProvider _languageInfoProvider = null) : base(script, _languageInfoProvider)
		{
			GraphicObjectViewModels = new ObservableCollection<IGraphicObjectViewModel>();
			dataAccessService = _dataAccessService;
			graphicObjectViewModelFactory = factory;
		}

		public WebBrowserViewModel(IPropertyObject model, IGraphicObjectViewModelFactory factory, IScriptAccessService script, IScreenService _dataAccessService, ILanguageInfoProvider _languageInfoProvider = null) : this(factory, script, _dataAccessService, _languageInfoProvider)
		{
			Model = model;
		}

		/// <summary>
		/// Returns the "Settings" entry of the WebBrowserSettings global, converted with Mapping,
		/// or null when that global is absent. It is read again on every access.
		/// </summary>
		public override IDictionary<string, object> Settings
		{
			get
			{
				var system = scriptAccessService.GetGlobal("");
				if (system.ContainsKey("WebBrowserSettings"))
				{
					return system["WebBrowserSettings"]["Settings"].Mapping();
				}
				return null;
			}
		}

		#region Methods

		protected override void DrawOverride()
		{
			// Returns without drawing when there is no theme.
			if (Theme == null) { return; }
			using (var rawDrawingContext = RenderOpen())
			{
				// Returning here still disposes the render context through the using block, before
				// anything is drawn into it.
				if (IsHidden) { return; }
				var drawingContext = new GalbeNor.Models.Graphic2D(rawDrawingContext);
				using (var textLayout = new GalbeNor.Models.TextLayout())
				{
					var font = new Models.Font();
					drawingContext.SetFont(font);
					textLayout.SetLayoutProperties((int)TextHorizontalAlignment.Left, (int)TextVerticalAlignment.Top, 0, 0, 0, 0);
					// Fixed brush and pen values are used, not the object's properties; the
					// rectangle and the text both span ActualWidth by ActualHeight from the
					// origin.
					drawingContext.SetBrush(new SolidBrushValue { Value = 0x1F7ACB });
					drawingContext.SetPen(new SolidBrushValue { Value = 0xAAAAAA }, 1, null, 2);
					drawingContext.DrawRectangle(0, 0, ActualWidth, ActualHeight, 0, 0, 0, 0);
					drawingContext.DrawText("Web Browser", 0, 0, ActualWidth, ActualHeight, textLayout);
				}
			}
		}

		#endregion
	}
}
