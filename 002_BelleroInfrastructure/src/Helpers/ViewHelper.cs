/*
 * Shows one view model at a time through a Caliburn.Micro conductor, deactivating the one it
 * showed before.
 */
using System.Windows;
using Caliburn.Micro;

namespace Bellero.Infrastructure.Helpers
{
  /// <summary>
  /// Static view activation utility class.
  /// </summary>
  public static class ViewHelper
  {
    /// <summary>
    /// Static, so one previous screen is tracked across every conductor passed in.
    /// </summary>
    private static IScreen previousViewModel;

    public static void ActivateView(object viewModelForView, IConductor conductor)
    {
      var screen = viewModelForView as IScreen;
      if (screen != null)
      {
        if (previousViewModel != null)
        {
          // Passing true closes the previous screen.
          conductor.DeactivateItemAsync(previousViewModel, true);
        }
        previousViewModel = screen;
        conductor.ActivateItemAsync(screen);
        screen.ActivateAsync();
      }
    }
  }
}
