/*
 * Extends Prism's Confirmation with the data passed to
 * IDialogService.ShowCrossReferenceNotification: panel id, screen type, target name and position,
 * a type string and an Action stored as CancelAction.
 */
using System;
using Bellero.SharedInterfaces.Defines;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Bellero.Infrastructure.Notification
{
    public class CrossReferenceNotification : Confirmation
    {
        public Action CancelAction { get; set; }

        public int PanelId { get; set; }

        public ScreenTypes ScreenType { get; set; }

        public string TargetObjectName { get; set; }

        public Tuple<double, double> TargetPosition { get; set; }

        public string Type { get; set; }
    }
}
