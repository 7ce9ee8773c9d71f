/*
 * By default, this binding reads Value from the nearest ancestor RecipeValueEditorControl and
 * reports no delay. Every instance shares one relative source and one converter, whose dates use
 * month/day/year with a 24-hour clock.
 */
using System.Windows.Data;
using Bellero.Core;
using Bellero.UI.Shared.Converters;

namespace Bellero.Modules.RecipeManagement.Views
{
	public class RecipeControlValueBinding : VariableValueBinding
	{
		private static readonly StringToVariableTypeConverter ValueConverter = new StringToVariableTypeConverter
		{
			DateTimeFormat = "MM/dd/yyyy HH:mm:ss"
		};
		private static readonly RelativeSource BindingSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(RecipeValueEditorControl) };

		public RecipeControlValueBinding()
			: this("Value")
		{
			base.Converter = ValueConverter;
		}

		public RecipeControlValueBinding(string path)
			: base(path)
		{
			base.RelativeSource = BindingSource;

			base.Converter = ValueConverter;
		}

		protected override int GetDelay()
		{
			return 0;
		}
	}
}
