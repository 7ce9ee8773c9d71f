/*
 * Builds a block TOA panel view model for a given screen. It hands over the event, undo, delete,
 * copy-paste, target-service and selection collaborators it received at construction. Every view
 * model it creates shares those same collaborator instances, and only the screen differs per call.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;

using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.TOA;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
   public class BlockTOAPanelViewModelFactory : IBlockTOAPanelViewModelFactory
   {
      private ICopyPasteGroup copyPasteGroup;
      private IDeleteGroup deleteGroup;
      private IEventAggregator eventAggregator;
      private ITargetService externalAccessor;
      private readonly ISelectedObjectViewModel _selectedObjectViewModel;

      private BRASANO.MiviTia.Interfaces.Internal.IUndoRedoGroup undoGroup;

      public BlockTOAPanelViewModelFactory(IEventAggregator eventAggregator, ICopyPasteGroup copyPasteGroup, BRASANO.MiviTia.Interfaces.Internal.IUndoRedoGroup undoGroup, IDeleteGroup deleteGroup, ITargetService externalAccessor, ISelectedObjectViewModel selectedObjectViewModel)
      {
         this.eventAggregator = eventAggregator;
         this.copyPasteGroup = copyPasteGroup;
         this.undoGroup = undoGroup;
         this.deleteGroup = deleteGroup;
         this.externalAccessor = externalAccessor;
         _selectedObjectViewModel = selectedObjectViewModel;
      }

      /// <summary>
      /// A new view model is created on each call and nothing is cached, so two calls with the same
      /// screen give two distinct instances that share the stored collaborators.
      /// </summary>
      public IBlockToaPanelViewModel GetViewModel(IScreenModel screen)
      {
         return new BlockToaPanelViewModel(this.eventAggregator, this.undoGroup, this.deleteGroup, this.externalAccessor, screen, this.copyPasteGroup, _selectedObjectViewModel);
      }
   }
}
