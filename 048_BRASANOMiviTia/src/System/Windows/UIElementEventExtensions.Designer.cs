using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using BRASANO.MiviTia.Helpers;

namespace System.Windows
{
  [CoverageExclude]
  public static class UIElementEventExtensions
  {
#pragma warning disable 1591

    public static IObservable<DragEventArgs> DragEnterAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => delegate(object s, System.Windows.DragEventArgs e) { h(e); },
        h => source.DragEnter += h,
        h => source.DragEnter -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.DragEventArgs>> DragEnterPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => source.DragEnter += h,
        h => source.DragEnter -= h);
    }

    public static IObservable<DragEventArgs> DragLeaveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => delegate(object s, System.Windows.DragEventArgs e) { h(e); },
        h => source.DragLeave += h,
        h => source.DragLeave -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.DragEventArgs>> DragLeavePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => source.DragLeave += h,
        h => source.DragLeave -= h);
    }

    public static IObservable<DragEventArgs> DragOverAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => delegate(object s, System.Windows.DragEventArgs e) { h(e); },
        h => source.DragOver += h,
        h => source.DragOver -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.DragEventArgs>> DragOverPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => source.DragOver += h,
        h => source.DragOver -= h);
    }

    public static IObservable<DragEventArgs> DropAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => delegate(object s, System.Windows.DragEventArgs e) { h(e); },
        h => source.Drop += h,
        h => source.Drop -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.DragEventArgs>> DropPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => source.Drop += h,
        h => source.Drop -= h);
    }

    public static IObservable<GiveFeedbackEventArgs> GiveFeedbackAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.GiveFeedbackEventHandler, System.Windows.GiveFeedbackEventArgs>(
        h => delegate(object s, System.Windows.GiveFeedbackEventArgs e) { h(e); },
        h => source.GiveFeedback += h,
        h => source.GiveFeedback -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.GiveFeedbackEventArgs>> GiveFeedbackPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.GiveFeedbackEventHandler, System.Windows.GiveFeedbackEventArgs>(
        h => source.GiveFeedback += h,
        h => source.GiveFeedback -= h);
    }

    public static IObservable<RoutedEventArgs> GotFocusAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.RoutedEventHandler, System.Windows.RoutedEventArgs>(
        h => delegate(object s, System.Windows.RoutedEventArgs e) { h(e); },
        h => source.GotFocus += h,
        h => source.GotFocus -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.RoutedEventArgs>> GotFocusPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.RoutedEventHandler, System.Windows.RoutedEventArgs>(
        h => source.GotFocus += h,
        h => source.GotFocus -= h);
    }

    public static IObservable<System.Windows.Input.KeyboardFocusChangedEventArgs> GotKeyboardFocusAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.KeyboardFocusChangedEventHandler, System.Windows.Input.KeyboardFocusChangedEventArgs>(
        h => delegate(object s, System.Windows.Input.KeyboardFocusChangedEventArgs e) { h(e); },
        h => source.GotKeyboardFocus += h,
        h => source.GotKeyboardFocus -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.KeyboardFocusChangedEventArgs>> GotKeyboardFocusPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.KeyboardFocusChangedEventHandler, System.Windows.Input.KeyboardFocusChangedEventArgs>(
        h => source.GotKeyboardFocus += h,
        h => source.GotKeyboardFocus -= h);
    }

    public static IObservable<System.Windows.Input.MouseEventArgs> GotMouseCaptureAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseEventHandler, System.Windows.Input.MouseEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseEventArgs e) { h(e); },
        h => source.GotMouseCapture += h,
        h => source.GotMouseCapture -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseEventArgs>> GotMouseCapturePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseEventHandler, System.Windows.Input.MouseEventArgs>(
        h => source.GotMouseCapture += h,
        h => source.GotMouseCapture -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> GotStylusCaptureAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.GotStylusCapture += h,
        h => source.GotStylusCapture -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> GotStylusCapturePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.GotStylusCapture += h,
        h => source.GotStylusCapture -= h);
    }

    public static IObservable<System.Windows.Input.TouchEventArgs> GotTouchCaptureAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => delegate(object s, System.Windows.Input.TouchEventArgs e) { h(e); },
        h => source.GotTouchCapture += h,
        h => source.GotTouchCapture -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.TouchEventArgs>> GotTouchCapturePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => source.GotTouchCapture += h,
        h => source.GotTouchCapture -= h);
    }

    public static IObservable<System.Windows.Input.KeyEventArgs> KeyDownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.KeyEventHandler, System.Windows.Input.KeyEventArgs>(
        h => delegate(object s, System.Windows.Input.KeyEventArgs e) { h(e); },
        h => source.KeyDown += h,
        h => source.KeyDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.KeyEventArgs>> KeyDownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.KeyEventHandler, System.Windows.Input.KeyEventArgs>(
        h => source.KeyDown += h,
        h => source.KeyDown -= h);
    }

    public static IObservable<System.Windows.Input.KeyEventArgs> KeyUpAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.KeyEventHandler, System.Windows.Input.KeyEventArgs>(
        h => delegate(object s, System.Windows.Input.KeyEventArgs e) { h(e); },
        h => source.KeyUp += h,
        h => source.KeyUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.KeyEventArgs>> KeyUpPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.KeyEventHandler, System.Windows.Input.KeyEventArgs>(
        h => source.KeyUp += h,
        h => source.KeyUp -= h);
    }

    public static IObservable<EventArgs> LayoutUpdatedAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler, System.EventArgs>(
        h => delegate(object s, System.EventArgs e) { h(e); },
        h => source.LayoutUpdated += h,
        h => source.LayoutUpdated -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.EventArgs>> LayoutUpdatedPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler, System.EventArgs>(
        h => source.LayoutUpdated += h,
        h => source.LayoutUpdated -= h);
    }

    public static IObservable<RoutedEventArgs> LostFocusAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.RoutedEventHandler, System.Windows.RoutedEventArgs>(
        h => delegate(object s, System.Windows.RoutedEventArgs e) { h(e); },
        h => source.LostFocus += h,
        h => source.LostFocus -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.RoutedEventArgs>> LostFocusPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.RoutedEventHandler, System.Windows.RoutedEventArgs>(
        h => source.LostFocus += h,
        h => source.LostFocus -= h);
    }

    public static IObservable<System.Windows.Input.KeyboardFocusChangedEventArgs> LostKeyboardFocusAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.KeyboardFocusChangedEventHandler, System.Windows.Input.KeyboardFocusChangedEventArgs>(
        h => delegate(object s, System.Windows.Input.KeyboardFocusChangedEventArgs e) { h(e); },
        h => source.LostKeyboardFocus += h,
        h => source.LostKeyboardFocus -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.KeyboardFocusChangedEventArgs>> LostKeyboardFocusPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.KeyboardFocusChangedEventHandler, System.Windows.Input.KeyboardFocusChangedEventArgs>(
        h => source.LostKeyboardFocus += h,
        h => source.LostKeyboardFocus -= h);
    }

    public static IObservable<System.Windows.Input.MouseEventArgs> LostMouseCaptureAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseEventHandler, System.Windows.Input.MouseEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseEventArgs e) { h(e); },
        h => source.LostMouseCapture += h,
        h => source.LostMouseCapture -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseEventArgs>> LostMouseCapturePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseEventHandler, System.Windows.Input.MouseEventArgs>(
        h => source.LostMouseCapture += h,
        h => source.LostMouseCapture -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> LostStylusCaptureAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.LostStylusCapture += h,
        h => source.LostStylusCapture -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> LostStylusCapturePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.LostStylusCapture += h,
        h => source.LostStylusCapture -= h);
    }

    public static IObservable<System.Windows.Input.TouchEventArgs> LostTouchCaptureAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => delegate(object s, System.Windows.Input.TouchEventArgs e) { h(e); },
        h => source.LostTouchCapture += h,
        h => source.LostTouchCapture -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.TouchEventArgs>> LostTouchCapturePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => source.LostTouchCapture += h,
        h => source.LostTouchCapture -= h);
    }

    public static IObservable<System.Windows.Input.ManipulationBoundaryFeedbackEventArgs> ManipulationBoundaryFeedbackAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.ManipulationBoundaryFeedbackEventArgs>, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs>(
        h => delegate(object s, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e) { h(e); },
        h => source.ManipulationBoundaryFeedback += h,
        h => source.ManipulationBoundaryFeedback -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.ManipulationBoundaryFeedbackEventArgs>> ManipulationBoundaryFeedbackPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.ManipulationBoundaryFeedbackEventArgs>, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs>(
        h => source.ManipulationBoundaryFeedback += h,
        h => source.ManipulationBoundaryFeedback -= h);
    }

    public static IObservable<System.Windows.Input.ManipulationCompletedEventArgs> ManipulationCompletedAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.ManipulationCompletedEventArgs>, System.Windows.Input.ManipulationCompletedEventArgs>(
        h => delegate(object s, System.Windows.Input.ManipulationCompletedEventArgs e) { h(e); },
        h => source.ManipulationCompleted += h,
        h => source.ManipulationCompleted -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.ManipulationCompletedEventArgs>> ManipulationCompletedPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.ManipulationCompletedEventArgs>, System.Windows.Input.ManipulationCompletedEventArgs>(
        h => source.ManipulationCompleted += h,
        h => source.ManipulationCompleted -= h);
    }

    public static IObservable<System.Windows.Input.ManipulationDeltaEventArgs> ManipulationDeltaAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.ManipulationDeltaEventArgs>, System.Windows.Input.ManipulationDeltaEventArgs>(
        h => delegate(object s, System.Windows.Input.ManipulationDeltaEventArgs e) { h(e); },
        h => source.ManipulationDelta += h,
        h => source.ManipulationDelta -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.ManipulationDeltaEventArgs>> ManipulationDeltaPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.ManipulationDeltaEventArgs>, System.Windows.Input.ManipulationDeltaEventArgs>(
        h => source.ManipulationDelta += h,
        h => source.ManipulationDelta -= h);
    }

    public static IObservable<System.Windows.Input.ManipulationInertiaStartingEventArgs> ManipulationInertiaStartingAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.ManipulationInertiaStartingEventArgs>, System.Windows.Input.ManipulationInertiaStartingEventArgs>(
        h => delegate(object s, System.Windows.Input.ManipulationInertiaStartingEventArgs e) { h(e); },
        h => source.ManipulationInertiaStarting += h,
        h => source.ManipulationInertiaStarting -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.ManipulationInertiaStartingEventArgs>> ManipulationInertiaStartingPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.ManipulationInertiaStartingEventArgs>, System.Windows.Input.ManipulationInertiaStartingEventArgs>(
        h => source.ManipulationInertiaStarting += h,
        h => source.ManipulationInertiaStarting -= h);
    }

    public static IObservable<System.Windows.Input.ManipulationStartedEventArgs> ManipulationStartedAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.ManipulationStartedEventArgs>, System.Windows.Input.ManipulationStartedEventArgs>(
        h => delegate(object s, System.Windows.Input.ManipulationStartedEventArgs e) { h(e); },
        h => source.ManipulationStarted += h,
        h => source.ManipulationStarted -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.ManipulationStartedEventArgs>> ManipulationStartedPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.ManipulationStartedEventArgs>, System.Windows.Input.ManipulationStartedEventArgs>(
        h => source.ManipulationStarted += h,
        h => source.ManipulationStarted -= h);
    }

    public static IObservable<System.Windows.Input.ManipulationStartingEventArgs> ManipulationStartingAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.ManipulationStartingEventArgs>, System.Windows.Input.ManipulationStartingEventArgs>(
        h => delegate(object s, System.Windows.Input.ManipulationStartingEventArgs e) { h(e); },
        h => source.ManipulationStarting += h,
        h => source.ManipulationStarting -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.ManipulationStartingEventArgs>> ManipulationStartingPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.ManipulationStartingEventArgs>, System.Windows.Input.ManipulationStartingEventArgs>(
        h => source.ManipulationStarting += h,
        h => source.ManipulationStarting -= h);
    }

    public static IObservable<System.Windows.Input.MouseButtonEventArgs> MouseDownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseButtonEventArgs e) { h(e); },
        h => source.MouseDown += h,
        h => source.MouseDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseButtonEventArgs>> MouseDownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => source.MouseDown += h,
        h => source.MouseDown -= h);
    }

    public static IObservable<System.Windows.Input.MouseEventArgs> MouseEnterAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseEventHandler, System.Windows.Input.MouseEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseEventArgs e) { h(e); },
        h => source.MouseEnter += h,
        h => source.MouseEnter -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseEventArgs>> MouseEnterPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseEventHandler, System.Windows.Input.MouseEventArgs>(
        h => source.MouseEnter += h,
        h => source.MouseEnter -= h);
    }

    public static IObservable<System.Windows.Input.MouseEventArgs> MouseLeaveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseEventHandler, System.Windows.Input.MouseEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseEventArgs e) { h(e); },
        h => source.MouseLeave += h,
        h => source.MouseLeave -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseEventArgs>> MouseLeavePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseEventHandler, System.Windows.Input.MouseEventArgs>(
        h => source.MouseLeave += h,
        h => source.MouseLeave -= h);
    }

    public static IObservable<System.Windows.Input.MouseButtonEventArgs> MouseLeftButtonDownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseButtonEventArgs e) { h(e); },
        h => source.MouseLeftButtonDown += h,
        h => source.MouseLeftButtonDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseButtonEventArgs>> MouseLeftButtonDownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => source.MouseLeftButtonDown += h,
        h => source.MouseLeftButtonDown -= h);
    }

    public static IObservable<System.Windows.Input.MouseButtonEventArgs> MouseLeftButtonUpAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseButtonEventArgs e) { h(e); },
        h => source.MouseLeftButtonUp += h,
        h => source.MouseLeftButtonUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseButtonEventArgs>> MouseLeftButtonUpPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => source.MouseLeftButtonUp += h,
        h => source.MouseLeftButtonUp -= h);
    }

    public static IObservable<System.Windows.Input.MouseEventArgs> MouseMoveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseEventHandler, System.Windows.Input.MouseEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseEventArgs e) { h(e); },
        h => source.MouseMove += h,
        h => source.MouseMove -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseEventArgs>> MouseMovePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseEventHandler, System.Windows.Input.MouseEventArgs>(
        h => source.MouseMove += h,
        h => source.MouseMove -= h);
    }

    public static IObservable<System.Windows.Input.MouseButtonEventArgs> MouseRightButtonDownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseButtonEventArgs e) { h(e); },
        h => source.MouseRightButtonDown += h,
        h => source.MouseRightButtonDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseButtonEventArgs>> MouseRightButtonDownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => source.MouseRightButtonDown += h,
        h => source.MouseRightButtonDown -= h);
    }

    public static IObservable<System.Windows.Input.MouseButtonEventArgs> MouseRightButtonUpAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseButtonEventArgs e) { h(e); },
        h => source.MouseRightButtonUp += h,
        h => source.MouseRightButtonUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseButtonEventArgs>> MouseRightButtonUpPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => source.MouseRightButtonUp += h,
        h => source.MouseRightButtonUp -= h);
    }

    public static IObservable<System.Windows.Input.MouseButtonEventArgs> MouseUpAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseButtonEventArgs e) { h(e); },
        h => source.MouseUp += h,
        h => source.MouseUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseButtonEventArgs>> MouseUpPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => source.MouseUp += h,
        h => source.MouseUp -= h);
    }

    public static IObservable<System.Windows.Input.MouseWheelEventArgs> MouseWheelAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseWheelEventHandler, System.Windows.Input.MouseWheelEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseWheelEventArgs e) { h(e); },
        h => source.MouseWheel += h,
        h => source.MouseWheel -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseWheelEventArgs>> MouseWheelPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseWheelEventHandler, System.Windows.Input.MouseWheelEventArgs>(
        h => source.MouseWheel += h,
        h => source.MouseWheel -= h);
    }

    public static IObservable<DragEventArgs> PreviewDragEnterAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => delegate(object s, System.Windows.DragEventArgs e) { h(e); },
        h => source.PreviewDragEnter += h,
        h => source.PreviewDragEnter -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.DragEventArgs>> PreviewDragEnterPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => source.PreviewDragEnter += h,
        h => source.PreviewDragEnter -= h);
    }

    public static IObservable<DragEventArgs> PreviewDragLeaveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => delegate(object s, System.Windows.DragEventArgs e) { h(e); },
        h => source.PreviewDragLeave += h,
        h => source.PreviewDragLeave -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.DragEventArgs>> PreviewDragLeavePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => source.PreviewDragLeave += h,
        h => source.PreviewDragLeave -= h);
    }

    public static IObservable<DragEventArgs> PreviewDragOverAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => delegate(object s, System.Windows.DragEventArgs e) { h(e); },
        h => source.PreviewDragOver += h,
        h => source.PreviewDragOver -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.DragEventArgs>> PreviewDragOverPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => source.PreviewDragOver += h,
        h => source.PreviewDragOver -= h);
    }

    public static IObservable<DragEventArgs> PreviewDropAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => delegate(object s, System.Windows.DragEventArgs e) { h(e); },
        h => source.PreviewDrop += h,
        h => source.PreviewDrop -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.DragEventArgs>> PreviewDropPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.DragEventHandler, System.Windows.DragEventArgs>(
        h => source.PreviewDrop += h,
        h => source.PreviewDrop -= h);
    }

    public static IObservable<GiveFeedbackEventArgs> PreviewGiveFeedbackAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.GiveFeedbackEventHandler, System.Windows.GiveFeedbackEventArgs>(
        h => delegate(object s, System.Windows.GiveFeedbackEventArgs e) { h(e); },
        h => source.PreviewGiveFeedback += h,
        h => source.PreviewGiveFeedback -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.GiveFeedbackEventArgs>> PreviewGiveFeedbackPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.GiveFeedbackEventHandler, System.Windows.GiveFeedbackEventArgs>(
        h => source.PreviewGiveFeedback += h,
        h => source.PreviewGiveFeedback -= h);
    }

    public static IObservable<System.Windows.Input.KeyboardFocusChangedEventArgs> PreviewGotKeyboardFocusAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.KeyboardFocusChangedEventHandler, System.Windows.Input.KeyboardFocusChangedEventArgs>(
        h => delegate(object s, System.Windows.Input.KeyboardFocusChangedEventArgs e) { h(e); },
        h => source.PreviewGotKeyboardFocus += h,
        h => source.PreviewGotKeyboardFocus -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.KeyboardFocusChangedEventArgs>> PreviewGotKeyboardFocusPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.KeyboardFocusChangedEventHandler, System.Windows.Input.KeyboardFocusChangedEventArgs>(
        h => source.PreviewGotKeyboardFocus += h,
        h => source.PreviewGotKeyboardFocus -= h);
    }

    public static IObservable<System.Windows.Input.KeyEventArgs> PreviewKeyDownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.KeyEventHandler, System.Windows.Input.KeyEventArgs>(
        h => delegate(object s, System.Windows.Input.KeyEventArgs e) { h(e); },
        h => source.PreviewKeyDown += h,
        h => source.PreviewKeyDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.KeyEventArgs>> PreviewKeyDownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.KeyEventHandler, System.Windows.Input.KeyEventArgs>(
        h => source.PreviewKeyDown += h,
        h => source.PreviewKeyDown -= h);
    }

    public static IObservable<System.Windows.Input.KeyEventArgs> PreviewKeyUpAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.KeyEventHandler, System.Windows.Input.KeyEventArgs>(
        h => delegate(object s, System.Windows.Input.KeyEventArgs e) { h(e); },
        h => source.PreviewKeyUp += h,
        h => source.PreviewKeyUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.KeyEventArgs>> PreviewKeyUpPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.KeyEventHandler, System.Windows.Input.KeyEventArgs>(
        h => source.PreviewKeyUp += h,
        h => source.PreviewKeyUp -= h);
    }

    public static IObservable<System.Windows.Input.KeyboardFocusChangedEventArgs> PreviewLostKeyboardFocusAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.KeyboardFocusChangedEventHandler, System.Windows.Input.KeyboardFocusChangedEventArgs>(
        h => delegate(object s, System.Windows.Input.KeyboardFocusChangedEventArgs e) { h(e); },
        h => source.PreviewLostKeyboardFocus += h,
        h => source.PreviewLostKeyboardFocus -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.KeyboardFocusChangedEventArgs>> PreviewLostKeyboardFocusPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.KeyboardFocusChangedEventHandler, System.Windows.Input.KeyboardFocusChangedEventArgs>(
        h => source.PreviewLostKeyboardFocus += h,
        h => source.PreviewLostKeyboardFocus -= h);
    }

    public static IObservable<System.Windows.Input.MouseButtonEventArgs> PreviewMouseDownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseButtonEventArgs e) { h(e); },
        h => source.PreviewMouseDown += h,
        h => source.PreviewMouseDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseButtonEventArgs>> PreviewMouseDownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => source.PreviewMouseDown += h,
        h => source.PreviewMouseDown -= h);
    }

    public static IObservable<System.Windows.Input.MouseButtonEventArgs> PreviewMouseLeftButtonDownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseButtonEventArgs e) { h(e); },
        h => source.PreviewMouseLeftButtonDown += h,
        h => source.PreviewMouseLeftButtonDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseButtonEventArgs>> PreviewMouseLeftButtonDownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => source.PreviewMouseLeftButtonDown += h,
        h => source.PreviewMouseLeftButtonDown -= h);
    }

    public static IObservable<System.Windows.Input.MouseButtonEventArgs> PreviewMouseLeftButtonUpAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseButtonEventArgs e) { h(e); },
        h => source.PreviewMouseLeftButtonUp += h,
        h => source.PreviewMouseLeftButtonUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseButtonEventArgs>> PreviewMouseLeftButtonUpPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => source.PreviewMouseLeftButtonUp += h,
        h => source.PreviewMouseLeftButtonUp -= h);
    }

    public static IObservable<System.Windows.Input.MouseEventArgs> PreviewMouseMoveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseEventHandler, System.Windows.Input.MouseEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseEventArgs e) { h(e); },
        h => source.PreviewMouseMove += h,
        h => source.PreviewMouseMove -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseEventArgs>> PreviewMouseMovePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseEventHandler, System.Windows.Input.MouseEventArgs>(
        h => source.PreviewMouseMove += h,
        h => source.PreviewMouseMove -= h);
    }

    public static IObservable<System.Windows.Input.MouseButtonEventArgs> PreviewMouseRightButtonDownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseButtonEventArgs e) { h(e); },
        h => source.PreviewMouseRightButtonDown += h,
        h => source.PreviewMouseRightButtonDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseButtonEventArgs>> PreviewMouseRightButtonDownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => source.PreviewMouseRightButtonDown += h,
        h => source.PreviewMouseRightButtonDown -= h);
    }

    public static IObservable<System.Windows.Input.MouseButtonEventArgs> PreviewMouseRightButtonUpAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseButtonEventArgs e) { h(e); },
        h => source.PreviewMouseRightButtonUp += h,
        h => source.PreviewMouseRightButtonUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseButtonEventArgs>> PreviewMouseRightButtonUpPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => source.PreviewMouseRightButtonUp += h,
        h => source.PreviewMouseRightButtonUp -= h);
    }

    public static IObservable<System.Windows.Input.MouseButtonEventArgs> PreviewMouseUpAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseButtonEventArgs e) { h(e); },
        h => source.PreviewMouseUp += h,
        h => source.PreviewMouseUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseButtonEventArgs>> PreviewMouseUpPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseButtonEventHandler, System.Windows.Input.MouseButtonEventArgs>(
        h => source.PreviewMouseUp += h,
        h => source.PreviewMouseUp -= h);
    }

    public static IObservable<System.Windows.Input.MouseWheelEventArgs> PreviewMouseWheelAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.MouseWheelEventHandler, System.Windows.Input.MouseWheelEventArgs>(
        h => delegate(object s, System.Windows.Input.MouseWheelEventArgs e) { h(e); },
        h => source.PreviewMouseWheel += h,
        h => source.PreviewMouseWheel -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.MouseWheelEventArgs>> PreviewMouseWheelPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.MouseWheelEventHandler, System.Windows.Input.MouseWheelEventArgs>(
        h => source.PreviewMouseWheel += h,
        h => source.PreviewMouseWheel -= h);
    }

    public static IObservable<QueryContinueDragEventArgs> PreviewQueryContinueDragAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.QueryContinueDragEventHandler, System.Windows.QueryContinueDragEventArgs>(
        h => delegate(object s, System.Windows.QueryContinueDragEventArgs e) { h(e); },
        h => source.PreviewQueryContinueDrag += h,
        h => source.PreviewQueryContinueDrag -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.QueryContinueDragEventArgs>> PreviewQueryContinueDragPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.QueryContinueDragEventHandler, System.Windows.QueryContinueDragEventArgs>(
        h => source.PreviewQueryContinueDrag += h,
        h => source.PreviewQueryContinueDrag -= h);
    }

    public static IObservable<System.Windows.Input.StylusButtonEventArgs> PreviewStylusButtonDownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusButtonEventHandler, System.Windows.Input.StylusButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusButtonEventArgs e) { h(e); },
        h => source.PreviewStylusButtonDown += h,
        h => source.PreviewStylusButtonDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusButtonEventArgs>> PreviewStylusButtonDownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusButtonEventHandler, System.Windows.Input.StylusButtonEventArgs>(
        h => source.PreviewStylusButtonDown += h,
        h => source.PreviewStylusButtonDown -= h);
    }

    public static IObservable<System.Windows.Input.StylusButtonEventArgs> PreviewStylusButtonUpAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusButtonEventHandler, System.Windows.Input.StylusButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusButtonEventArgs e) { h(e); },
        h => source.PreviewStylusButtonUp += h,
        h => source.PreviewStylusButtonUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusButtonEventArgs>> PreviewStylusButtonUpPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusButtonEventHandler, System.Windows.Input.StylusButtonEventArgs>(
        h => source.PreviewStylusButtonUp += h,
        h => source.PreviewStylusButtonUp -= h);
    }

    public static IObservable<System.Windows.Input.StylusDownEventArgs> PreviewStylusDownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusDownEventHandler, System.Windows.Input.StylusDownEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusDownEventArgs e) { h(e); },
        h => source.PreviewStylusDown += h,
        h => source.PreviewStylusDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusDownEventArgs>> PreviewStylusDownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusDownEventHandler, System.Windows.Input.StylusDownEventArgs>(
        h => source.PreviewStylusDown += h,
        h => source.PreviewStylusDown -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> PreviewStylusInAirMoveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.PreviewStylusInAirMove += h,
        h => source.PreviewStylusInAirMove -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> PreviewStylusInAirMovePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.PreviewStylusInAirMove += h,
        h => source.PreviewStylusInAirMove -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> PreviewStylusInRangeAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.PreviewStylusInRange += h,
        h => source.PreviewStylusInRange -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> PreviewStylusInRangePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.PreviewStylusInRange += h,
        h => source.PreviewStylusInRange -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> PreviewStylusMoveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.PreviewStylusMove += h,
        h => source.PreviewStylusMove -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> PreviewStylusMovePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.PreviewStylusMove += h,
        h => source.PreviewStylusMove -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> PreviewStylusOutOfRangeAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.PreviewStylusOutOfRange += h,
        h => source.PreviewStylusOutOfRange -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> PreviewStylusOutOfRangePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.PreviewStylusOutOfRange += h,
        h => source.PreviewStylusOutOfRange -= h);
    }

    public static IObservable<System.Windows.Input.StylusSystemGestureEventArgs> PreviewStylusSystemGestureAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusSystemGestureEventHandler, System.Windows.Input.StylusSystemGestureEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusSystemGestureEventArgs e) { h(e); },
        h => source.PreviewStylusSystemGesture += h,
        h => source.PreviewStylusSystemGesture -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusSystemGestureEventArgs>> PreviewStylusSystemGesturePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusSystemGestureEventHandler, System.Windows.Input.StylusSystemGestureEventArgs>(
        h => source.PreviewStylusSystemGesture += h,
        h => source.PreviewStylusSystemGesture -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> PreviewStylusUpAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.PreviewStylusUp += h,
        h => source.PreviewStylusUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> PreviewStylusUpPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.PreviewStylusUp += h,
        h => source.PreviewStylusUp -= h);
    }

    public static IObservable<System.Windows.Input.TextCompositionEventArgs> PreviewTextInputAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.TextCompositionEventHandler, System.Windows.Input.TextCompositionEventArgs>(
        h => delegate(object s, System.Windows.Input.TextCompositionEventArgs e) { h(e); },
        h => source.PreviewTextInput += h,
        h => source.PreviewTextInput -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.TextCompositionEventArgs>> PreviewTextInputPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.TextCompositionEventHandler, System.Windows.Input.TextCompositionEventArgs>(
        h => source.PreviewTextInput += h,
        h => source.PreviewTextInput -= h);
    }

    public static IObservable<System.Windows.Input.TouchEventArgs> PreviewTouchdownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => delegate(object s, System.Windows.Input.TouchEventArgs e) { h(e); },
        h => source.PreviewTouchDown += h,
        h => source.PreviewTouchDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.TouchEventArgs>> PreviewTouchdownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => source.PreviewTouchDown += h,
        h => source.PreviewTouchDown -= h);
    }

    public static IObservable<System.Windows.Input.TouchEventArgs> PreviewTouchMoveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => delegate(object s, System.Windows.Input.TouchEventArgs e) { h(e); },
        h => source.PreviewTouchMove += h,
        h => source.PreviewTouchMove -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.TouchEventArgs>> PreviewTouchMovePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => source.PreviewTouchMove += h,
        h => source.PreviewTouchMove -= h);
    }

    public static IObservable<System.Windows.Input.TouchEventArgs> PreviewTouchupAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => delegate(object s, System.Windows.Input.TouchEventArgs e) { h(e); },
        h => source.PreviewTouchUp += h,
        h => source.PreviewTouchUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.TouchEventArgs>> PreviewTouchupPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => source.PreviewTouchUp += h,
        h => source.PreviewTouchUp -= h);
    }

    public static IObservable<QueryContinueDragEventArgs> QueryContinueDragAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.QueryContinueDragEventHandler, System.Windows.QueryContinueDragEventArgs>(
        h => delegate(object s, System.Windows.QueryContinueDragEventArgs e) { h(e); },
        h => source.QueryContinueDrag += h,
        h => source.QueryContinueDrag -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.QueryContinueDragEventArgs>> QueryContinueDragPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.QueryContinueDragEventHandler, System.Windows.QueryContinueDragEventArgs>(
        h => source.QueryContinueDrag += h,
        h => source.QueryContinueDrag -= h);
    }

    public static IObservable<System.Windows.Input.QueryCursorEventArgs> QueryCursorAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.QueryCursorEventHandler, System.Windows.Input.QueryCursorEventArgs>(
        h => delegate(object s, System.Windows.Input.QueryCursorEventArgs e) { h(e); },
        h => source.QueryCursor += h,
        h => source.QueryCursor -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.QueryCursorEventArgs>> QueryCursorPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.QueryCursorEventHandler, System.Windows.Input.QueryCursorEventArgs>(
        h => source.QueryCursor += h,
        h => source.QueryCursor -= h);
    }

    public static IObservable<System.Windows.Input.StylusButtonEventArgs> StylusButtonDownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusButtonEventHandler, System.Windows.Input.StylusButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusButtonEventArgs e) { h(e); },
        h => source.StylusButtonDown += h,
        h => source.StylusButtonDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusButtonEventArgs>> StylusButtonDownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusButtonEventHandler, System.Windows.Input.StylusButtonEventArgs>(
        h => source.StylusButtonDown += h,
        h => source.StylusButtonDown -= h);
    }

    public static IObservable<System.Windows.Input.StylusButtonEventArgs> StylusButtonUpAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusButtonEventHandler, System.Windows.Input.StylusButtonEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusButtonEventArgs e) { h(e); },
        h => source.StylusButtonUp += h,
        h => source.StylusButtonUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusButtonEventArgs>> StylusButtonUpPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusButtonEventHandler, System.Windows.Input.StylusButtonEventArgs>(
        h => source.StylusButtonUp += h,
        h => source.StylusButtonUp -= h);
    }

    public static IObservable<System.Windows.Input.StylusDownEventArgs> StylusDownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusDownEventHandler, System.Windows.Input.StylusDownEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusDownEventArgs e) { h(e); },
        h => source.StylusDown += h,
        h => source.StylusDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusDownEventArgs>> StylusDownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusDownEventHandler, System.Windows.Input.StylusDownEventArgs>(
        h => source.StylusDown += h,
        h => source.StylusDown -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> StylusEnterAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.StylusEnter += h,
        h => source.StylusEnter -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> StylusEnterPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.StylusEnter += h,
        h => source.StylusEnter -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> StylusInAirMoveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.StylusInAirMove += h,
        h => source.StylusInAirMove -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> StylusInAirMovePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.StylusInAirMove += h,
        h => source.StylusInAirMove -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> StylusInRangeAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.StylusInRange += h,
        h => source.StylusInRange -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> StylusInRangePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.StylusInRange += h,
        h => source.StylusInRange -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> StylusLeaveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.StylusLeave += h,
        h => source.StylusLeave -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> StylusLeavePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.StylusLeave += h,
        h => source.StylusLeave -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> StylusMoveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.StylusMove += h,
        h => source.StylusMove -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> StylusMovePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.StylusMove += h,
        h => source.StylusMove -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> StylusOutOfRangeAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.StylusOutOfRange += h,
        h => source.StylusOutOfRange -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> StylusOutOfRangePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.StylusOutOfRange += h,
        h => source.StylusOutOfRange -= h);
    }

    public static IObservable<System.Windows.Input.StylusSystemGestureEventArgs> StylusSystemGestureAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusSystemGestureEventHandler, System.Windows.Input.StylusSystemGestureEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusSystemGestureEventArgs e) { h(e); },
        h => source.StylusSystemGesture += h,
        h => source.StylusSystemGesture -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusSystemGestureEventArgs>> StylusSystemGesturePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusSystemGestureEventHandler, System.Windows.Input.StylusSystemGestureEventArgs>(
        h => source.StylusSystemGesture += h,
        h => source.StylusSystemGesture -= h);
    }

    public static IObservable<System.Windows.Input.StylusEventArgs> StylusUpAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => delegate(object s, System.Windows.Input.StylusEventArgs e) { h(e); },
        h => source.StylusUp += h,
        h => source.StylusUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.StylusEventArgs>> StylusUpPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.StylusEventHandler, System.Windows.Input.StylusEventArgs>(
        h => source.StylusUp += h,
        h => source.StylusUp -= h);
    }

    public static IObservable<System.Windows.Input.TextCompositionEventArgs> TextInputAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.Windows.Input.TextCompositionEventHandler, System.Windows.Input.TextCompositionEventArgs>(
        h => delegate(object s, System.Windows.Input.TextCompositionEventArgs e) { h(e); },
        h => source.TextInput += h,
        h => source.TextInput -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.TextCompositionEventArgs>> TextInputPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.Windows.Input.TextCompositionEventHandler, System.Windows.Input.TextCompositionEventArgs>(
        h => source.TextInput += h,
        h => source.TextInput -= h);
    }

    public static IObservable<System.Windows.Input.TouchEventArgs> TouchdownAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => delegate(object s, System.Windows.Input.TouchEventArgs e) { h(e); },
        h => source.TouchDown += h,
        h => source.TouchDown -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.TouchEventArgs>> TouchdownPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => source.TouchDown += h,
        h => source.TouchDown -= h);
    }

    public static IObservable<System.Windows.Input.TouchEventArgs> TouchEnterAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => delegate(object s, System.Windows.Input.TouchEventArgs e) { h(e); },
        h => source.TouchEnter += h,
        h => source.TouchEnter -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.TouchEventArgs>> TouchEnterPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => source.TouchEnter += h,
        h => source.TouchEnter -= h);
    }

    public static IObservable<System.Windows.Input.TouchEventArgs> TouchLeaveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => delegate(object s, System.Windows.Input.TouchEventArgs e) { h(e); },
        h => source.TouchLeave += h,
        h => source.TouchLeave -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.TouchEventArgs>> TouchLeavePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => source.TouchLeave += h,
        h => source.TouchLeave -= h);
    }

    public static IObservable<System.Windows.Input.TouchEventArgs> TouchMoveAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => delegate(object s, System.Windows.Input.TouchEventArgs e) { h(e); },
        h => source.TouchMove += h,
        h => source.TouchMove -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.TouchEventArgs>> TouchMovePatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => source.TouchMove += h,
        h => source.TouchMove -= h);
    }

    public static IObservable<System.Windows.Input.TouchEventArgs> TouchupAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEvent<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => delegate(object s, System.Windows.Input.TouchEventArgs e) { h(e); },
        h => source.TouchUp += h,
        h => source.TouchUp -= h);
    }

    public static IObservable<System.Reactive.EventPattern<System.Windows.Input.TouchEventArgs>> TouchupPatternAsObservable(this System.Windows.UIElement source)
    {
      return System.Reactive.Linq.Observable.FromEventPattern<System.EventHandler<System.Windows.Input.TouchEventArgs>, System.Windows.Input.TouchEventArgs>(
        h => source.TouchUp += h,
        h => source.TouchUp -= h);
    }

#pragma warning restore 1591
  }
}
