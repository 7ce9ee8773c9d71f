/*
 * Code-behind for a WPF user control that exposes a decimal lower value, a decimal upper value and
 * an enable flag as dependency properties so its markup and callers can bind to them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.Variables.Views.Controls
{
	public partial class VariableDecimalUpperLowerControl : UserControl
	{
		/// <summary>
		/// Registered without metadata, so the defaults are false and 0, and no callback checks the
		/// values or keeps LowerValue below UpperValue.
		/// </summary>
		public static readonly DependencyProperty IsUpperLowerEnabledProperty = DependencyProperty.Register(
			nameof(IsUpperLowerEnabled), typeof(bool), typeof(VariableDecimalUpperLowerControl));

		public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register(
			nameof(LowerValue), typeof(decimal), typeof(VariableDecimalUpperLowerControl));

		public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register(
			nameof(UpperValue), typeof(decimal), typeof(VariableDecimalUpperLowerControl));

		public VariableDecimalUpperLowerControl()
		{
			InitializeComponent();
		}

		public bool IsUpperLowerEnabled
		{
			set => SetValue(IsUpperLowerEnabledProperty, value);
			get => (bool)GetValue(IsUpperLowerEnabledProperty);
		}

		public decimal LowerValue
		{
			set => SetValue(LowerValueProperty, value);
			get => (decimal)GetValue(LowerValueProperty);
		}

		public decimal UpperValue
		{
			set => SetValue(UpperValueProperty, value);
			get => (decimal)GetValue(UpperValueProperty);
		}
	}
}
