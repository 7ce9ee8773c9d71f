/*
 * Hosts dialog content. When its data context becomes a DialogViewManagerViewModel, it copies the
 * size limits and sizing mode from the dialog options and listens for the content view model's
 * RequestCloseDialog to close itself. A close is vetoed when the view model's OnClosing returns
 * false. Once closed, the window detaches its own event handlers and that subscription.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Main.ApplicationServices
{
  public partial class DialogWindow : Window
  {
    public DialogWindow()
    {
      this.InitializeComponent();

      this.Closing += this.OnDialogWindowClosing;
      this.Closed += this.OnDialogWindowClosed;
      this.DataContextChanged += this.DialogWindow_DataContextChanged;
    }

    private void DialogWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      this.ApplyDataContext();
    }

    private void ApplyDataContext()
    {
      if (!(this.DataContext is DialogViewManagerViewModel dialogViewManagerViewModel))
      {
        return;
      }

      this.MinWidth = dialogViewManagerViewModel.DialogViewInfo.DialogOptions.MinWidth;
      this.MinHeight = dialogViewManagerViewModel.DialogViewInfo.DialogOptions.MinHeight;
      this.MaxWidth = dialogViewManagerViewModel.DialogViewInfo.DialogOptions.MaxWidth;
      this.MaxHeight = dialogViewManagerViewModel.DialogViewInfo.DialogOptions.MaxHeight;
      // Width and Height are set only when given, so otherwise the window keeps its current size
      // values.
      if(dialogViewManagerViewModel.DialogViewInfo.DialogOptions.Width != null)
      {
        this.Width = (double)dialogViewManagerViewModel.DialogViewInfo.DialogOptions.Width;
      }
      if (dialogViewManagerViewModel.DialogViewInfo.DialogOptions.Height != null)
      {
        this.Height = (double)dialogViewManagerViewModel.DialogViewInfo.DialogOptions.Height;
      }
      this.SizeToContent = dialogViewManagerViewModel.DialogViewInfo.DialogOptions.SizeToContent;

      dialogViewManagerViewModel.DialogViewInfo.ViewModel.RequestCloseDialog -= this.ViewModel_RequestCloseDialog;
      // Removing the handler before adding it keeps exactly one subscription if the same view
      // model is applied again.
      dialogViewManagerViewModel.DialogViewInfo.ViewModel.RequestCloseDialog += this.ViewModel_RequestCloseDialog;
    }

    private void ViewModel_RequestCloseDialog(object sender, EventArgs e)
    {
      this.Close();
    }

    protected override void OnStateChanged(EventArgs e)
    {
      // Any state change overwrites MaxWidth and MaxHeight: the primary screen's maximized size
      // when maximized, and infinity otherwise. This replaces the limits taken from the dialog
      // options for the rest of the window's life.
      if (this.WindowState == WindowState.Maximized)
      {
        this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
        this.MaxWidth = SystemParameters.MaximizedPrimaryScreenWidth;
      }
      else
      {
        this.MaxHeight = double.PositiveInfinity;
        this.MaxWidth = double.PositiveInfinity;
      }

      base.OnStateChanged(e);
    }

    private void OnDialogWindowClosing(object sender, CancelEventArgs e)
    {
      if (this.DataContext is not DialogViewManagerViewModel dialogViewManagerViewModel)
      {
        return;
      }

      // A false result from OnClosing cancels the close, including a close started by
      // RequestCloseDialog, so the view model can keep the dialog open.
      e.Cancel = !dialogViewManagerViewModel.OnClosing();
    }

    private void OnDialogWindowClosed(object sender, EventArgs e)
    {
      // Unhooking here lets the view model's event hold no reference to a closed window.
      this.Closing -= this.OnDialogWindowClosing;
      this.Closed -= this.OnDialogWindowClosed;

      if (this.DataContext is DialogViewManagerViewModel dialogViewManagerViewModel)
      {
        dialogViewManagerViewModel.DialogViewInfo.ViewModel.RequestCloseDialog -= this.ViewModel_RequestCloseDialog;
      }
    }
  }
}
