/*
 * Holds string constants for screen navigation, grouped in nested classes and regions, with no
 * behavior; the editable system objects list repeats three of the names as literals.
 */
namespace Bellero.DomainLayer.Helpers.ScreenDesign
{
	public class NavigationConst
	{
		#region Left
		/// <summary>
		/// Left and Icon are internal, so only this assembly can reach them, unlike the outer
		/// public constants.
		/// </summary>
		internal class Left
		{
			public const string LeftGrid = "_LeftGrid";
			public const string ScrollCanvas = "_ScrollCanvas";
			public const string StackPanel = "_StackPanel";
			public const string ToggleSwitch = "_ToggleSwitch";
		}
		#endregion

		#region Event
		public const string Checked = "Checked";
		public const string Click = "Click";
		#endregion

		#region Icon
		internal class Icon
		{
			public const string Blank1 = "Blank1";
			public const string Menu = "S_Home";
			public const string ScrollViewer = "ScrollViewer1";
			public const string UniformGrid = "Body1";
		}
		#endregion

		#region Navigation
		public const string BackSwitch = "_BackSwitch";
		public const string NavigationSwitch = "_NavigationSwitch";
		public const string Next = "S_Next";
		public const string Previous = "S_Prev";
		#endregion

		#region System objects
		/// <summary>
		/// These literals equal Icon.Menu, Next and Previous but don't reference them, so renaming
		/// one needs a matching change here.
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<string> EditableSystemObjects = new System.Collections.ObjectModel.ReadOnlyCollection<string>(
			new[]
			{
				"S_Home",
				"S_Next",
				"S_Prev"
			});
		#endregion
	}
}
