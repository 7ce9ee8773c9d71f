/*
 * Immutable pair of a screen's id and its screen type, both set once in the constructor.
 */
using System;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
   public class ScreenInfo
   {
      public Guid ScreenId { get; }

      public ScreenType ScreenType { get; }

      public ScreenInfo(Guid screenId, ScreenType screenType)
      {
         ScreenId = screenId;
         ScreenType = screenType;
      }

   }
}
