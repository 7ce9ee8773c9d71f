using System.Collections.Generic;
using Bellero.Modules.ScreenDesign.ViewModels;
using Xunit;

namespace Bellero.Tests.ScreenDesign
{
    /// <summary>The dialog of a new screen (the view model side; the WPF dialog does not run here).</summary>
    public sealed class NewPanelDialogTests
    {
        [Fact]
        public void ANewScreenGetsTheLowestFreeNumberAndANumberInUseIsRefused()
        {
            var viewModel = new NewPanelViewModel(new HashSet<long> { 1, 2, 4 }, "Main", true, false);

            Assert.Equal(3, viewModel.PanelId);
            Assert.True(viewModel.OkCommand.CanExecute(null));
            Assert.Equal(3, ((NewPanelDialogContext)viewModel.DialogContext).PanelId);

            viewModel.PanelId = 4;

            Assert.True(viewModel.IsError);
            Assert.False(viewModel.OkCommand.CanExecute(null));
        }
    }
}
