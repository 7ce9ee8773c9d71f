/*
 * Pairs a screen design component with the unique id of its screen and its store info.
 */
using System;
using BelleRo.ScreenDesigner.Core.Editor;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class ScreenChildViewInfo
    {
        public ScreenDesignComponent Component { get; set; }
        public Guid ScreenUniqueId { get; set; }
        public StoreInfo StoreInfo { get; set; }
    }
}
