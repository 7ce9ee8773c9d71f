namespace Bellero.Tests.WinForms
{
    using System.Windows.Forms;
    using JaldeMex.SymbolSharing;
    using LinkCreationUI;
    using Xunit;

    public class NewConnectionTests : WinFormsTestBase
    {
        [Fact]
        public void TheNewConnectionScreenRefusesAnEmptyFileName()
        {
            LinkFactory Factory = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.ToSubscriber, FormatVisibility.HOST_APPLICATION);
            Assert.True(Factory.SelectLinkFormat("EM060"));
            using (Form Host = new Form())
            {
                FileBasedConnectionConfiguration Screen = new FileBasedConnectionConfiguration();
                Host.Controls.Add(Screen);
                Screen.TheLinkFactory = Factory;
                Button Open = Find<Button>(Screen, "UIOpen");
                Label Instruction = Find<Label>(Screen, "UIIdentifierInstruction");

                Factory.Connection.IdentifierName = WriteSymbolFile();
                Assert.True(Open.Enabled);
                Assert.Equal("Selects a File :", Instruction.Text);

                Factory.Connection.IdentifierName = "";
                Assert.False(Open.Enabled);
                Assert.Equal("Selected File Name :", Instruction.Text);
            }
        }

        [Fact]
        public void TheNewConnectionScreenTakesAFactoryWithoutConnection()
        {
            // No format is selected yet, so the factory has no connection.
            LinkFactory Factory = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.ToSubscriber, FormatVisibility.HOST_APPLICATION);
            using (Form Host = new Form())
            {
                FileBasedConnectionConfiguration Screen = new FileBasedConnectionConfiguration();
                Host.Controls.Add(Screen);
                Screen.TheLinkFactory = Factory;

                Assert.Equal("No Connection", Find<TextBox>(Screen, "UIFileName").Text);
            }
        }
    }
}
