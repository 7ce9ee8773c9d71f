/*
 * Code-behind for a WPF user control that exposes a double lower value, a double upper value and
 * an enable flag as dependency properties so its markup and callers can bind to them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.Variables.Views.Controls
{
	public partial class VariableDoubleUpperLowerControl : UserControl
	{
		/// <summary>
		/// Registered without metadata, so the defaults are false and 0.0, and no callback checks
		/// the values or keeps LowerValue below UpperValue.
		/// </summary>
		public static readonly DependencyProperty IsUpperLowerEnabledProperty = DependencyProperty.Register(
			nameof(IsUpperLowerEnabled), typeof(bool), typeof(VariableDoubleUpperLowerControl));

		public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register(
			nameof(LowerValue), typeof(double), typeof(VariableDoubleUpperLowerControl));

		public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register(
			nameof(UpperValue), typeof(double), typeof(VariableDoubleUpperLowerControl));

		public VariableDoubleUpperLowerControl()
		{
			InitializeComponent();
		}

		public bool IsUpperLowerEnabled
		{
			set => SetValue(IsUpperLowerEnabledProperty, value);
			get => (bool)GetValue(IsUpperLowerEnabledProperty);
		}

		public double LowerValue
		{
			set => SetValue(LowerValueProperty, value);
			get => (double)GetValue(LowerValueProperty);
		}

		public double UpperValue
		{
			set => SetValue(UpperValueProperty, value);
			get => (double)GetValue(UpperValueProperty);
		}
	}
}
