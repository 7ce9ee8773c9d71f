/*
 * Templated header control with an IsSelected flag, styled through its default style key. When
 * keyboard focus enters it, IsSelected is set through SetCurrentValue, which leaves any binding on
 * the property in place. Losing focus does not clear the flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.LanguageTable.Views;

public class LanguageTableHeaderControl : Control
{
	public static readonly DependencyProperty IsSelectedProperty =
		DependencyProperty.Register(
			nameof(IsSelected),
			typeof(bool),
			typeof(LanguageTableHeaderControl),
			new FrameworkPropertyMetadata(false));

	public bool IsSelected
	{
		get => (bool)GetValue(IsSelectedProperty);
		set => SetValue(IsSelectedProperty, value);
	}

	static LanguageTableHeaderControl()
	{
		DefaultStyleKeyProperty.OverrideMetadata(typeof(LanguageTableHeaderControl), new FrameworkPropertyMetadata(typeof(LanguageTableHeaderControl)));
	}

	protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
	{
		if (e.NewValue is bool isKeyboardFocusWithin && isKeyboardFocusWithin)
		{
			SetCurrentValue(IsSelectedProperty, true);
		}

		base.OnIsKeyboardFocusWithinChanged(e);
	}
}
