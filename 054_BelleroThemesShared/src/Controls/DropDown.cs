/*
 * A content control whose popup comes from the template part PART_Popup and is opened and closed
 * through the IsDropDownOpen dependency property. Each change of IsDropDownOpen raises a bubbling
 * IsDropDownOpenChanged routed event that carries the old and new values. When
 * PopupCustomPlacement is not None, a placement behavior is attached to the popup through the XAML
 * Behaviors collection. This happens both when the template is applied and when the property
 * changes. Escape closes the drop-down and F4 or a left press opens it, and the popup's StaysOpen
 * flag stays true from a left press until the button is released or the mouse leaves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Bellero.ThemesShared.Controls
{
  public class DropDown : ContentControl
  {
    /// <summary>
    /// This is assigned first in the static constructor because every registration after it passes
    /// this value as the owner type.
    /// </summary>
    private static readonly Type OwnerType;
    public static readonly RoutedEvent IsDropDownOpenChangedEvent;
    public static readonly DependencyProperty IsDropDownOpenProperty;
    public static readonly DependencyProperty UseCustomPopupBorderProperty;
    public static readonly DependencyProperty ShowDropDownButtonOnMouseOverProperty;
    public static readonly DependencyProperty ApplyMinWidthProperty;
    public static readonly DependencyProperty MaxDropDownHeightProperty;
    public static readonly DependencyProperty PopupContentProperty;
    public static readonly DependencyProperty PopupCustomPlacementProperty;
    public static readonly DependencyProperty PopupHorizontalOffsetProperty;
    public static readonly DependencyProperty PopupVerticalOffsetProperty;
    /// <summary>
    /// This is the popup from the template. It is null before OnApplyTemplate runs or when the
    /// template has no Popup named PART_Popup, so every use checks it first.
    /// </summary>
    private Popup _popup;

    public event RoutedPropertyChangedEventHandler<bool> IsDropDownOpenChanged
    {
      add
      {
        AddHandler(DropDown.IsDropDownOpenChangedEvent, value);
      }
      remove
      {
        RemoveHandler(DropDown.IsDropDownOpenChangedEvent, value);
      }
    }

    /// <summary>
    /// Runs when the IsDropDownOpen value changes and turns that change into the routed event. The
    /// control itself is the Source, so handlers on ancestors can tell which drop-down raised it.
    /// </summary>
    private static void OnIsDropDownOpenChangedCallback(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      bool newValue = (bool) e.NewValue;
      bool oldValue = (bool) e.OldValue;
      RoutedPropertyChangedEventArgs<bool> routedPropertyChangedEventArgs = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue, DropDown.IsDropDownOpenChangedEvent);
      routedPropertyChangedEventArgs.Source = d;
      ((UIElement) d).RaiseEvent(routedPropertyChangedEventArgs);
    }

    public bool IsDropDownOpen
    {
      get
      {
        return (bool) GetValue(DropDown.IsDropDownOpenProperty);
      }
      set
      {
        SetValue(DropDown.IsDropDownOpenProperty, value);
      }
    }

    public bool UseCustomPopupBorder
    {
      get
      {
        return (bool) GetValue(DropDown.UseCustomPopupBorderProperty);
      }
      set
      {
        SetValue(DropDown.UseCustomPopupBorderProperty, value);
      }
    }

    public bool ShowDropDownButtonOnMouseOver
    {
      get
      {
        return (bool) GetValue(DropDown.ShowDropDownButtonOnMouseOverProperty);
      }
      set
      {
        SetValue(DropDown.ShowDropDownButtonOnMouseOverProperty, value);
      }
    }

    public bool ApplyMinWidth
    {
      get
      {
        return (bool) GetValue(DropDown.ApplyMinWidthProperty);
      }
      set
      {
        SetValue(DropDown.ApplyMinWidthProperty, value);
      }
    }

    public double MaxDropDownHeight
    {
      get
      {
        return (double) GetValue(DropDown.MaxDropDownHeightProperty);
      }
      set
      {
        SetValue(DropDown.MaxDropDownHeightProperty, value);
      }
    }

    public object PopupContent
    {
      get
      {
        return GetValue(DropDown.PopupContentProperty);
      }
      set
      {
        SetValue(DropDown.PopupContentProperty, value);
      }
    }

    public CustomPlacement PopupCustomPlacement
    {
      get
      {
        return (CustomPlacement) GetValue(DropDown.PopupCustomPlacementProperty);
      }
      set
      {
        SetValue(DropDown.PopupCustomPlacementProperty, value);
      }
    }

    public double PopupHorizontalOffset
    {
      get
      {
        return (double) GetValue(DropDown.PopupHorizontalOffsetProperty);
      }
      set
      {
        SetValue(DropDown.PopupHorizontalOffsetProperty, value);
      }
    }

    public double PopupVerticalOffset
    {
      get
      {
        return (double) GetValue(DropDown.PopupVerticalOffsetProperty);
      }
      set
      {
        SetValue(DropDown.PopupVerticalOffsetProperty, value);
      }
    }

    static DropDown()
    {
      DropDown.OwnerType = typeof (DropDown);
      // Bubble routing lets containers above the control handle IsDropDownOpenChanged without
      // subscribing to each drop-down.
      DropDown.IsDropDownOpenChangedEvent = EventManager.RegisterRoutedEvent("IsDropDownOpenChanged", RoutingStrategy.Bubble, typeof (RoutedPropertyChangedEventHandler<bool>), DropDown.OwnerType);
      DropDown.IsDropDownOpenProperty = DependencyProperty.Register("IsDropDownOpen", typeof (bool), DropDown.OwnerType, new FrameworkPropertyMetadata(false, new PropertyChangedCallback(DropDown.OnIsDropDownOpenChangedCallback)));
      // UseCustomPopupBorder and ShowDropDownButtonOnMouseOver are registered without metadata, so
      // both default to false.
      DropDown.UseCustomPopupBorderProperty = DependencyProperty.Register("UseCustomPopupBorder", typeof (bool), DropDown.OwnerType);
      DropDown.ShowDropDownButtonOnMouseOverProperty = DependencyProperty.Register("ShowDropDownButtonOnMouseOver", typeof (bool), DropDown.OwnerType);
      // ApplyMinWidth is the only bool property here that defaults to true.
      DropDown.ApplyMinWidthProperty = DependencyProperty.Register("ApplyMinWidth", typeof (bool), DropDown.OwnerType, new FrameworkPropertyMetadata(true));
      // Reuses ComboBox's MaxDropDownHeight property identifier instead of registering a new one,
      // so its default comes from the ComboBox registration.
      DropDown.MaxDropDownHeightProperty = ComboBox.MaxDropDownHeightProperty.AddOwner(DropDown.OwnerType);
      DropDown.PopupContentProperty = DependencyProperty.Register("PopupContent", typeof (object), DropDown.OwnerType);
      // The default None leaves the popup without a placement behavior. Every later change goes
      // through OnCustomPlacementChanged.
      DropDown.PopupCustomPlacementProperty = DependencyProperty.Register("PopupCustomPlacement", typeof (CustomPlacement), DropDown.OwnerType, new FrameworkPropertyMetadata(CustomPlacement.None, new PropertyChangedCallback(DropDown.OnCustomPlacementChanged)));
      DropDown.PopupHorizontalOffsetProperty = DependencyProperty.Register("PopupHorizontalOffset", typeof (double), DropDown.OwnerType, new FrameworkPropertyMetadata(0.0));
      DropDown.PopupVerticalOffsetProperty = DependencyProperty.Register("PopupVerticalOffset", typeof (double), DropDown.OwnerType, new FrameworkPropertyMetadata(0.0));
      // Points the default style key at DropDown, so the theme style for this type supplies the
      // template, including PART_Popup.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(DropDown.OwnerType, new FrameworkPropertyMetadata(DropDown.OwnerType));
      // The control is made focusable so it can take keyboard focus and receive Escape and F4 in
      // OnKeyDown.
      UIElement.FocusableProperty.OverrideMetadata(DropDown.OwnerType, new FrameworkPropertyMetadata(true));
    }

    public override void OnApplyTemplate()
    {
      this._popup = this.GetTemplateChild("PART_Popup") as Popup;
      // Placement changes made before the template existed found _popup null and did nothing, so
      // the current setting is applied here.
      this.ApplyCustomPopupPlacement();
      base.OnApplyTemplate();
    }

    private static void OnCustomPlacementChanged(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      ((DropDown) d).ApplyCustomPopupPlacement();
    }

    private void ApplyCustomPopupPlacement()
    {
      if (this._popup == null)
        return;
      BehaviorCollection behaviors = Interaction.GetBehaviors(this._popup);
      // Clearing first means a placement change replaces the earlier behavior instead of adding a
      // second one. It also removes any other behavior attached to the popup, and None leaves the
      // collection empty.
      behaviors.Clear();
      CustomPlacement popupCustomPlacement = this.PopupCustomPlacement;
      if (popupCustomPlacement == CustomPlacement.None)
        return;
      behaviors.Add(new CustomPopupPlacements()
      {
        CustomPlacement = popupCustomPlacement
      });
    }

    /// <summary>
    /// Escape sets IsDropDownOpen to false and F4 sets it to true. The event is not marked handled
    /// here, and base handling still runs.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
        this.IsDropDownOpen = false;
      else if (e.Key == Key.F4)
        this.IsDropDownOpen = true;
      base.OnKeyDown(e);
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      // StaysOpen is true while the left button is down, so the popup does not close on mouse
      // input outside it. OnMouseLeftButtonUp and OnMouseLeave set it back to false, after which
      // an outside click closes the popup again.
      if (this._popup != null)
        this._popup.StaysOpen = true;
      // A left press only ever sets IsDropDownOpen to true; this method never toggles it closed.
      this.IsDropDownOpen = true;
      base.OnMouseLeftButtonDown(e);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      if (this._popup != null)
        this._popup.StaysOpen = false;
      base.OnMouseLeave(e);
    }

    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
      if (this._popup != null)
        this._popup.StaysOpen = false;
      base.OnMouseLeftButtonUp(e);
    }
  }
}
