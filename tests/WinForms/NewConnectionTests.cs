/*
 * Puts WinForms link-creation controls on a host form and checks what they show. The file-based
 * connection screen follows the factory's connection: setting its identifier name enables or
 * disables the Open button and switches the instruction text, and a factory with no format
 * selected shows no connection. The parameter inspector builds a control for each parameter from
 * its list.
 */
namespace Bellero.Tests.WinForms
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using JaldeMex;
    using JaldeMex.SymbolSharing;
    using LinkCreationUI;
    using LinkCreationUI.Connections;
    using Xunit;

    public class NewConnectionTests : WinFormsTestBase
    {
        [Fact]
        public void TheNewConnectionScreenRefusesAnEmptyFileName()
        {
            // The factory takes subscriber access and host-application visibility; selecting
            // EM060, the format from the base class's formats file, gives it a connection.
            LinkFactory Factory = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.ToSubscriber, FormatVisibility.HOST_APPLICATION);
            Assert.True(Factory.SelectLinkFormat("EM060"));
            using (Form Host = new Form())
            {
                FileBasedConnectionConfiguration Screen = new FileBasedConnectionConfiguration();
                // The screen is a child of the host form, so disposing the form also disposes the
                // screen.
                Host.Controls.Add(Screen);
                Screen.TheLinkFactory = Factory;
                Button Open = Find<Button>(Screen, "UIOpen");
                Label Instruction = Find<Label>(Screen, "UIIdentifierInstruction");

                // The identifier changes after the factory is attached, and the screen follows it:
                // with a file name set, Open is enabled.
                Factory.Connection.IdentifierName = WriteSymbolFile();
                Assert.True(Open.Enabled);
                Assert.Equal("Selects a File :", Instruction.Text);

                // An empty name disables Open and switches the instruction text back.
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

                // With no connection, the file name box shows "No Connection".
                Assert.Equal("No Connection", Find<TextBox>(Screen, "UIFileName").Text);
            }
        }

        [Fact]
        public void TheParameterInspectorShowsAnOutputValueReadOnlyAndKeepsTheChosenSelection()
        {
            ConnectionParametersList Parameters = new ConnectionParametersList();
            // Station is an output parameter; Speed is a selection from a value list, with "Fast"
            // as its value.
            Parameters.Add(new ConnectionParameter { Name = "Station", Label = "Station", Type = "String", Value = "PLC1", Direction = ParameterDirection.Out });
            Parameters.Add(new ConnectionParameter { Name = "Speed", Label = "Speed", Type = "Selection", ValueList = new[] { "Slow", "Fast" }, Value = "Fast" });
            using (Form Host = new Form())
            {
                ConnectionParameterInspector Inspector = new ConnectionParameterInspector();
                Inspector.Dock = DockStyle.Fill;
                Host.Controls.Add(Inspector);
                Inspector.ParameterList = Parameters;
                Host.Show();

                // The output value's text box is read-only, and the combo box selects the
                // parameter's Value. Single also asserts that exactly one control of each kind is
                // present.
                Assert.True(Inside<SETextBox>(Inspector).Single().ReadOnly);
                Assert.Equal("Fast", Inside<SEComboBox>(Inspector).Single().SelectedItem);
            }
        }

        /// <summary>
        /// Depth-first search: a matching control is yielded without searching its children, and
        /// any other control is searched in turn.
        /// </summary>
        private static IEnumerable<T> Inside<T>(Control Parent) where T : Control
        {
            return Parent.Controls.Cast<Control>().SelectMany(c => c is T ? new[] { (T)c } : Inside<T>(c));
        }
    }
}
