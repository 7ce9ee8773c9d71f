/*
 * Code-behind that, when the control loads, connects the view model's popup request to a modal,
 * non-resizable popup window owned by the hosting window and centered over this control. The
 * Loaded handler adds this trigger once; later loads find a trigger present and return.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

using Bellero.Infrastructure.Interactivity;
using Bellero.PropertyInspector.ViewModels.TargetChange;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Bellero.PropertyInspector.Views.TargetChange
{
    public partial class TargetChangeView : UserControl
    {
        #region CTOR

        public TargetChangeView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var triggerCollection = Interaction.GetTriggers(this);

            // Loaded can fire more than once in WPF; any trigger already on the control stops
            // setup, so no second popup trigger is added.
            if (triggerCollection.Count > 0)
            {
                return;
            }

            // The DataContext must already be set when Loaded runs, since the request source is
            // read only here.
            var viewModel = this.DataContext as TargetChangeViewModel;

            var popupWindowTrigger = new InteractionRequestTrigger
            {
                SourceObject = viewModel?.PopupRequest,

                Actions =
                {
                    new OwneredPopupWindowAction
                    {
                        CenterOverAssociatedObject = true,
                        IsModal = true,
                        OwnerWindow = Window.GetWindow(this),
                        ResizeMode = ResizeMode.NoResize,
                        WindowContent = new TargetChangePopupContentView()
                    }
                }
            };

            triggerCollection.Add(popupWindowTrigger);
        }
        #endregion
    }
}
