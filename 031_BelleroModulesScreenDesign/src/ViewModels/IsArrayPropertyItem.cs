/*
 * Single-value property editor item whose only change from its base is the localization assembly
 * name it reports.
 */
using Bellero.Core.PropertyInspector;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	public class IsArrayPropertyItem : SingleValuePropertyEditorItem
	{
		public IsArrayPropertyItem(PropertyEditorItemContext editorItemContext) : base(editorItemContext)
		{
		}

		public override string LocalizationAssembly => "Bellero.Variable.Localization";
	}
}
