/*
 * Checks that a link published from the predefined-links window in the JSON format writes its file
 * and records a fixed manufacturer, engineering tool and professional status. The test rewrites
 * the formats file from the base class with three formats, opens the window, and clicks its JSON
 * button. A WinForms timer finds the save dialog the click opens, types a file name and presses
 * Save. Afterwards the engine's single link, the written file and the link's properties are
 * checked.
 */
namespace Bellero.Tests.WinForms
{
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using JaldeMex.SymbolSharing;
    using global::TortaTor.Predefined;
    using Xunit;

    public class PredefinedLinksTests : WinFormsTestBase
    {
        [Fact]
        public void ALinkPublishedInJsonFormatKeepsItsManufacturerToolAndProfessionalStatus()
        {
            // The predefined link formats, each on a module of the engine (the JSON one writes with the L5X module).
            File.WriteAllText(Path.Combine(Folder, SymbolsSharingManager.FormatsFileName),
                "<Formats>" +
                "<Format ID='EM003' Name='SUS' Description='SUS Format' Assembly='JaldeMex.SymbolSharing.TextEventPublisher' Type='JaldeMex.SymbolSharing.TextEventPublisher.Module' Access='ReadTarget' />" +
                "<Format ID='EM901' Name='Text event' Description='Text Event Publisher' Assembly='JaldeMex.SymbolSharing.TextEventPublisher' Type='JaldeMex.SymbolSharing.TextEventPublisher.Module' Access='ReadTarget' />" +
                "<Format ID='EM004' Name='JSON' Manufacturer='Rockwell' Extension='*.L5X' Description='JSON Format' " +
                "Assembly='JaldeMex.SymbolSharing.L5XFormat' Type='JaldeMex.SymbolSharing.L5XFormat.Module' Access='ReadWriteTarget'>" +
                "<Parameters><IncludesDefinition ForVersion='18' File='RSLogix5000Definitions.xml' /></Parameters></Format>" +
                "</Formats>");
            // Assigned again after the formats file has been rewritten, so the folder holding the
            // three formats above is the one in effect.
            SymbolsSharingManager.ModuleFolder = Folder;
            // The test's expected output path; the file exists only if the Save click below goes
            // through.
            string FileName = Path.Combine(Folder, "plant.L5X");

            using (PredefinedLinks Dialog = new PredefinedLinks())
            using (Timer SaveDialog = new Timer { Interval = 200 })
            {
                // The window is shown before its JSON button is clicked.
                Dialog.Show();
                // The save dialog is answered with the file name once it shows (its name box holds the suggested name).
                SaveDialog.Tick += (s, e) =>
                {
                    // ToList takes a copy of the open forms, since pressing Save closes a form and
                    // would change Application.OpenForms while it is being walked. The links
                    // window itself is skipped.
                    foreach (Form Open in Application.OpenForms.Cast<Form>().Where(f => f != Dialog).ToList())
                    {
                        ComboBox FileNameBox = Inside<ComboBox>(Open).FirstOrDefault(c => c.Text.StartsWith("JSON Publish"));
                        // Ampersands are removed so a mnemonic caption such as "&Save" still
                        // matches.
                        Button Save = Inside<Button>(Open).FirstOrDefault(b => b.Text.Replace("&", "") == "Save");
                        // Forms without both controls are passed over, so the timer keeps ticking
                        // every 200 ms until the save dialog is up.
                        if (FileNameBox == null || Save == null) continue;
                        // Stopped before the click so a later tick cannot answer the dialog a
                        // second time.
                        SaveDialog.Stop();
                        FileNameBox.Text = FileName;
                        Save.PerformClick();
                    }
                };
                // Started before the click because the click does not return until the save dialog
                // is closed; the WinForms timer's Tick runs on this thread while that dialog pumps
                // messages.
                SaveDialog.Start();
                Find<Button>(Dialog, "UIJSonFormat").PerformClick();
            }

            // Single holds because the base constructor cleared the engine's link list, so the
            // published link is the only one.
            ISymbolsLink Published = SymbolsSharingManager.LinkList.Cast<ISymbolsLink>().Single();
            Assert.True(File.Exists(FileName));
            Assert.Equal(new[] { "Melrivel Electric", "SymbolsSEditor" }, new[] { Published.Manufacturer, Published.EngineeringTool });
            Assert.Equal(SymbolsLinkSourceApplicativeStatus.Professional, Published.SymbolsLinkSourceApplicativeStatus);
        }

        /// <summary>
        /// Depth-first search through nested controls. A control of type T is returned but its own
        /// children are not searched; other controls are searched recursively.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<T> Inside<T>(Control Parent) where T : Control
        {
            return Parent.Controls.Cast<Control>().SelectMany(c => c is T ? new[] { (T)c } : Inside<T>(c));
        }
    }
}
