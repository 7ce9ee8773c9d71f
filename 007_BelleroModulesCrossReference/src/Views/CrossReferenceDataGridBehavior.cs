/*
 * Lets a view bind a command to double-clicks on DataGridEx rows. The handler finds the row under
 * the click and executes DoubleClickCommand with that row's data item.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using Bellero.ThemesShared.Controls;

namespace Bellero.Modules.CrossReference.Views
{
	public sealed class CrossReferenceDataGridBehavior : Behavior<DataGridEx>
	{
		public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(CrossReferenceDataGridBehavior));

		public ICommand DoubleClickCommand
		{
			get { return (ICommand)GetValue(DoubleClickCommandProperty); }
			set { SetValue(DoubleClickCommandProperty, value); }
		}

		protected override void OnAttached()
		{
			base.OnAttached();

			if (AssociatedObject == null)
			{
				return;
			}

			// Removing before adding keeps the handler from being attached twice if OnAttached
			// runs again.
			AssociatedObject.MouseDoubleClick -= AssociatedObject_MouseDoubleClick;
			AssociatedObject.MouseDoubleClick += AssociatedObject_MouseDoubleClick;
		}

		protected override void OnDetaching()
		{
			if (AssociatedObject == null)
			{
				return;
			}

			AssociatedObject.MouseDoubleClick -= AssociatedObject_MouseDoubleClick;

			base.OnDetaching();
		}

		private void AssociatedObject_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Walks up from the clicked element; a click outside any row finds no row and is
			// ignored.
			var row = GetDataGridRow(e.OriginalSource as DependencyObject);
			if (row == null)
			{
				return;
			}
			// Nothing happens when no command is bound.
			DoubleClickCommand?.Execute(row.Item);
		}

		private DataGridRowEx GetDataGridRow(DependencyObject source)
		{
			return UiExtensions.GetVisualParent<DataGridRowEx>(source);
		}
	}
}
