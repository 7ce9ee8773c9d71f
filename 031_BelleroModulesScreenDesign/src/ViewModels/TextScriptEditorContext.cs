/*
 * Holds the view model of a text script editor, rejecting null in the constructor; the value
 * cannot change afterwards.
 */
using System;
using Bellero.Modules.ScreenDesign.TextScripting.ViewModels;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
   public class TextScriptEditorContext
   {
      public TextScriptEditorContext(TextScriptEditorViewModel viewModel)
      {
         ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
      }

      public TextScriptEditorViewModel ViewModel { get; }
   }
}
