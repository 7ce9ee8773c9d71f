/*
 * Bundles a screen editor control with its screen view model so callers pass one object. The
 * constructor rejects null for either one. The canvas, screen model, screen id, patch factory and
 * screen service properties read through to those two on every access instead of being captured
 * once.
 */
using System;
using BelleRo.ScreenDesigner.Core.Editor;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using JetBrains.Annotations;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
   public class ScreenEditorContext
   {
      public ScreenEditorControl EditorControl { get; }

      public ScreenViewModel ViewModel { get; }

      public ScreenCanvas ScreenCanvas => EditorControl.ScreenCanvas;

      public PropertyObject ScreenModel => ViewModel.ScreenModel;

      public Guid ScreenId => ViewModel.ScreenUniqueId;

      public IPatchFactory PatchFactory => ViewModel.PatchFactory;
      
      public IScreenService ScreenService => ViewModel.ScreenService;

      public ScreenEditorContext([NotNull] ScreenEditorControl editorControl, [NotNull] ScreenViewModel viewModel)
      {
         EditorControl = editorControl ?? throw new ArgumentNullException(nameof(editorControl));
         ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
      }
   }
}
