/*
 * Draws any object as a white box with a black one-pixel outline and its model's type in square
 * brackets, such as "[Button]". Its other members return empty collections or null, or do nothing.
 */
namespace BRASANO.GalbeNor.ViewModels
{
	using System.Collections.Generic;

	using Bellero.ScriptServices.Interfaces.ScriptHost;
	using Bellero.SharedInterfaces.Interfaces;

	using BRASANO.MiviTia.Interfaces;
	using BRASANO.GalbeNor.Interfaces.Models;
	using BRASANO.GalbeNor.Models;

	public class UnknownType
	{
		private IList<IProperty> _properties;
		private IList<IProperty> _propertyDefinitions;
		private IDictionary<string, object> _settings;

		public string Group => string.Empty;

		public bool IsSupportedVersion => true;

		public string Name => "Unknown";

		/// <summary>
		/// The lists and the settings dictionary are created empty on first read and then kept, so
		/// later reads return the same instance.
		/// </summary>
		public IEnumerable<IProperty> Properties => _properties ?? (_properties = new List<IProperty>());

		public IList<IProperty> PropertyDefinitions => _propertyDefinitions ?? (_propertyDefinitions = new List<IProperty>());

		/// <summary>
		/// Always reads null, and assignments are discarded; ScriptStructAsTable below behaves the
		/// same way.
		/// </summary>
		public IScriptTable Script
		{
			get { return null; }
			set { }
		}

		public IScriptTable ScriptStructAsTable
		{
			get { return null; }
			set { }
		}

		public IDictionary<string, object> Settings => _settings ?? (_settings = new Dictionary<string, object>());

		public void Draw(IGraphic2D graphic, IGraphicObjectViewModel obj)
		{
			// The fill is 0xFFFFFF (white) and the pen is 0x000000 (black) with width 1.
			graphic.SetBrush(new SolidBrushValue { Value = 0xFFFFFF });
			graphic.SetPen(new SolidBrushValue { Value = 0x000000 }, 1);
			// The rectangle and the text box both span ActualWidth - 1 by ActualHeight - 1, so a
			// 100 by 40 object uses 99 and 39.
			graphic.DrawRectangle(0, 0, obj.ActualWidth - 1, obj.ActualHeight - 1, 0, 0, 0, 0);

			var layout = new TextLayout();
			layout.SetLayoutProperties(1, 1, 0, 0, 0, 0);

			var font = new Font();
			font.SetType((int)System.Drawing.Text.TextRenderingHint.SystemDefault);
			graphic.SetFont(font);

			graphic.SetPen(new SolidBrushValue { Value = 0x000000 }, 1);
			graphic.DrawText($"[{obj.Model.Type}]", 0, 0, obj.ActualWidth - 1, obj.ActualHeight - 1, layout);
		}

		/// <summary>
		/// Init and SetGlobalEffects do nothing for this type.
		/// </summary>
		public void Init(IGraphicObjectViewModel obj)
		{
		}

		public void SetGlobalEffects(IGraphicObjectViewModel obj)
		{
		}
	}
}
