using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bellero.Modules.LanguageTable
{
	/// <summary>
	///     AttachedBehavior provides attached properties that connect
	///     control events to commands
	/// </summary>
	[Utilities.CoverageExcludeAttribute]
	public sealed class AttachedBehavior
	{
		/// <summary>
		/// Private constructor: the class only holds static attached properties and their handlers,
		/// so it is never instantiated.
		/// </summary>
		private AttachedBehavior () { }

		#region Public Properties

		/// <summary>
		///     AssociateDoubleClickProperty is a DependencyProperty that connects the
		///     MouseDown event of a Border to a handler
		/// </summary>
		public static readonly DependencyProperty AssociateDoubleClickProperty =
			DependencyProperty.RegisterAttached
			(
				"AssociateDoubleClick",
				typeof ( bool ),
				typeof ( AttachedBehavior ),
				new FrameworkPropertyMetadata
				(
					// Default Value
					false,
					// Declarate property changed event handler
					OnDoubleClickEventAssociated
				)
			);

		/// <summary>
		///     ItemSelectionChangedProperty is a DependencyProperty that connects the
		///     SelectionChanged event of an FrameworkElement or subclass to a ICommand
		/// </summary>
		private static DependencyProperty _selectionChangedProperty =
			DependencyProperty.RegisterAttached
			(
				"ItemSelectionChanged",
				typeof ( ICommand ),
				typeof ( AttachedBehavior ),
				new FrameworkPropertyMetadata
				(
					// Default Command Value
					null,
					// Declarate property changed event handler
					OnSelectionChange
				)
			);

		/// <summary>
		///     NameChangedProperty is a DependencyProperty that connects the
		///     LostFocus event of a TextBox to a ICommand
		/// </summary>
		private static DependencyProperty _textChangedProperty =
			DependencyProperty.RegisterAttached
			(
				"NameChanged",
				typeof ( ICommand ),
				typeof ( AttachedBehavior ),
				new FrameworkPropertyMetadata
				(
					// Default Command Value
					null,
					// Declarate property changed event handler
					OnNameChange
				)
			);

		/// <summary>
		///     AssociateDoubleClickProperty
		/// </summary>
		public static bool GetAssociateDoubleClick
			(
			DependencyObject
			target
			)
		{
			// The cast cannot fail because the property is registered as bool with a default of
			// false.
			return (bool)target.GetValue ( AssociateDoubleClickProperty );
		}

		public static ICommand GetItemSelectionChanged
			(
			DependencyObject
			target
			)
		{
			// Returns null until a command is set, because the registered default is null.
			return (ICommand)target.GetValue ( _selectionChangedProperty );
		}

		public static ICommand GetNameChanged
			(
			DependencyObject
			target
			)
		{
			return (ICommand)target.GetValue ( _textChangedProperty );
		}

		public static void SetAssociateDoubleClick
			(
			DependencyObject
			target,
			bool
			value
			)
		{
			target.SetValue ( AssociateDoubleClickProperty, value );
		}

		public static void SetItemSelectionChanged
			(
			DependencyObject
			target,
			ICommand
			value
			)
		{
			target.SetValue ( _selectionChangedProperty, value );
		}

		public static void SetNameChanged
			(
			DependencyObject
			target,
			ICommand
			value
			)
		{
			target.SetValue ( _textChangedProperty, value );
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Runs on LostFocus; the command is read again at event time, so a command replaced later
		/// is the one executed.
		/// </summary>
		private static void NameChangeHandler
			(
			object
			sender,
			RoutedEventArgs
			e
			)
		{
			var element = sender as FrameworkElement;

			if ( element != null )
			{
				var command = element.GetValue ( _textChangedProperty ) as ICommand;
				if ( command != null )
				{
					// The TextBox itself is passed as the parameter, so the command has to read
					// the text from the sender.
					command.Execute ( sender );
				}
			}
		}

		/// <summary>
		///  Connects the MouseDown event of the target Border.
		/// </summary>
		private static void OnDoubleClickEventAssociated
			(
			DependencyObject
			target,
			DependencyPropertyChangedEventArgs
			e
			)
		{
			if ( target is Border targetBorder )
			{
				// Removing before adding keeps the handler from being attached twice when the
				// value changes more than once.
				targetBorder.MouseDown -= TargetBorderMouseDown;
				targetBorder.MouseDown += TargetBorderMouseDown;
			}
		}

		/// <summary>
		///     Event handler for the cell's property changed event.
		///     From here we connect to the LostFocus event of the
		///     TextBox
		/// </summary>
		/// <param name="target">the DependencyObject that is changing (the sender)</param>
		/// <param name="e">information about the event</param>
		private static void OnNameChange
			(
			DependencyObject
			target,
			DependencyPropertyChangedEventArgs
			e
			)
		{
			var textBox = target as TextBox;
			if ( textBox != null )
			{
				// Each change of the property adds one more handler and none is removed, so
				// setting it twice runs the command twice on every focus loss.
				textBox.LostFocus += NameChangeHandler;
			}
		}

		/// <summary>
		///     Event handler for the cell's property changed event.
		///     From here we connect to the SelectionChanged event of the
		///     FrameworkElement or subclass
		/// </summary>
		/// <param name="target">the DependencyObject that is changing (the sender)</param>
		/// <param name="e">information about the event</param>
		private static void OnSelectionChange
			(
			DependencyObject
			target,
			DependencyPropertyChangedEventArgs
			e
			)
		{
			var comboBox = target as ComboBox;
			if ( comboBox != null )
			{
				// Like NameChanged, every change of the value adds another handler; only ComboBox
				// targets are wired, other elements are ignored.
				comboBox.SelectionChanged += SelectionChangeHandler;
			}
		}

		private static void SelectionChangeHandler
			(
			object
			sender,
			SelectionChangedEventArgs
			e
			)
		{
			// Ignores changes that only remove a selection, for example when the list is cleared,
			// so the command runs only when a language is actually picked.
			if ( e.AddedItems.Count > 0 )
			{
				var comboBox = sender as ComboBox;
				if ( comboBox != null )
				{
					var command = comboBox.GetValue ( _selectionChangedProperty ) as ICommand;
					if ( command != null )
					{
						command.Execute ( sender );
					}
				}
			}
		}

		/// <summary>
		/// The handler is empty, so AssociateDoubleClick currently wires MouseDown without any
		/// effect.
		/// </summary>
		private static void TargetBorderMouseDown
			(
			object
			sender,
			MouseButtonEventArgs
			e
			)
		{
		}

		#endregion
	}
}
