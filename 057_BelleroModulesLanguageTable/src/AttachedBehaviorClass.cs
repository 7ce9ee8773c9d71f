using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bellero.Modules.LanguageTable
{
	/// <summary>
	///     Class for DependencyProperties for multiline TextBox input
	/// </summary>
	[Utilities.CoverageExcludeAttribute]
	public class AttachedBehaviorClass
	{

	#region Handler functions

		#region Alt+Enter create '\n'
	
	/// <summary>
		///     Register a dependency property with the specified property name, property type, owner type, and property metadata.
		/// </summary>
		public static DependencyProperty AltEnterDependencyProperty = DependencyProperty.RegisterAttached ( "AltEnter", typeof ( bool ), typeof ( AttachedBehavior ), new FrameworkPropertyMetadata ( OnTextPropertyBinded ) );

		/// <summary>
		///     Event handler for Alt+Enter key event
		/// </summary>
		private static void multiLanguageTextBox_PreviewKeyDown ( object sender, KeyEventArgs e )
		{
			// Alt+Enter is handled in the preview phase so the TextBox sees it before its normal
			// key handling.
			var tb = sender as TextBox;
			if ( tb != null )
				if ( Keyboard.IsKeyDown ( Key.Return ) && Keyboard.Modifiers == ModifierKeys.Alt )
				{

					// The line break is spliced in at the caret, and the caret is then moved after
					// it; e.g. text "ab" with caret 1 becomes "a\nb" with caret 2.
					int newInd;
					const string cad = "\n";
					if ( tb.CaretIndex != tb.Text.Length )
					{
						newInd = tb.CaretIndex + 1;
						// Setting Text replaces the whole string and resets the caret, which is
						// why SelectionStart is restored afterwards.
						string head=tb.Text.Substring(0,tb.CaretIndex);
						head += cad;
						string tail = tb.Text.Substring(tb.CaretIndex,tb.Text.Length-tb.CaretIndex);
						tb.Text = head+tail;
						tb.SelectionStart = newInd;
					}
					else
					{
						// The caret is at the end, so appending is enough and the caret moves to
						// the new end.
						tb.Text += cad;
						tb.SelectionStart = tb.Text.Length;
					}
				}
		}

		/// <summary>
		///     Event handler for Unloded event
		/// </summary>
		private static void multiLanguageTextBox_Unloaded ( object sender, RoutedEventArgs e )
		{
			TextBox tb = sender as TextBox;
			if ( tb != null )
			{
				// Both handlers are removed on Unloaded so a TextBox that leaves the tree keeps only
				// a Loaded handler that attaches them again.
				tb.PreviewKeyDown -= multiLanguageTextBox_PreviewKeyDown;
				tb.Unloaded -= multiLanguageTextBox_Unloaded;
				tb.Loaded -= multiLanguageTextBox_Loaded;
				tb.Loaded += multiLanguageTextBox_Loaded;
			}
		}

		/// <summary>
		///     Event handler for Loaded event after an Unloaded event
		/// </summary>
		private static void multiLanguageTextBox_Loaded ( object sender, RoutedEventArgs e )
		{
			TextBox tb = sender as TextBox;
			if ( tb != null )
			{
				tb.Loaded -= multiLanguageTextBox_Loaded;
				tb.PreviewKeyDown -= multiLanguageTextBox_PreviewKeyDown;
				tb.PreviewKeyDown += multiLanguageTextBox_PreviewKeyDown;
				tb.Unloaded -= multiLanguageTextBox_Unloaded;
				tb.Unloaded += multiLanguageTextBox_Unloaded;
			}
		}

		/// <summary>
		///     Event handler for Text Property Changed event
		/// </summary>
		private static void OnTextPropertyBinded ( DependencyObject targetObject, DependencyPropertyChangedEventArgs args )
		{
			TextBox tb = targetObject as TextBox;
			if ( tb != null )
			{
				// Any change of AltEnter attaches the handlers again, even a change to false.
				tb.PreviewKeyDown += multiLanguageTextBox_PreviewKeyDown;
				tb.Unloaded += multiLanguageTextBox_Unloaded;
			}
		}

	#endregion

	#endregion
	}
}
