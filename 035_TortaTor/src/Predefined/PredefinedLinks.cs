/*
 * Lets the user pick one of four predefined publishing formats and creates a symbols link that
 * publishes to it. Each format button looks up a LinkFormat by ID from SymbolsSharingManager,
 * creates an internal source link, fills its descriptive fields through PopulateLinkInformation,
 * opens a write connection, sets its target identifier and calls PublishAs, then closes the form.
 * Three buttons first ask for a target file with a save dialog and do nothing if it is dismissed;
 * the dynamic text button names its target after the link ID instead.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using JaldeMex.SymbolSharing;


namespace TortaTor.Predefined
{
   public partial class PredefinedLinks : Form
   {
      /// <summary>
      /// Replaces the designer captions of the SUS and dynamic text buttons with their format
      /// descriptions in the current UI culture; the JSON and DSD buttons keep their designer text.
      /// </summary>
      public PredefinedLinks()
      {
         InitializeComponent();

         MultiLanguageString TempDescription;

         // Set the text of the buttons according to their Publishing format names.
         TempDescription = SymbolsSharingManager.ListOfSupportedFormat.GetByID("EM003").ModuleDescription;
         UISUSFormat.Text = TempDescription.ToString(Thread.CurrentThread.CurrentUICulture.Name, true);

         TempDescription = SymbolsSharingManager.ListOfSupportedFormat.GetByID("EM901").ModuleDescription;
         UITextEvent.Text = TempDescription.ToString(Thread.CurrentThread.CurrentUICulture.Name, true);
      }

      /// <summary>
      /// Closes without creating any link.
      /// </summary>
      private void UICancel_Click(object sender, EventArgs e)
      {
         Close();
      }

      private void UISUSFormat_Click(object sender, EventArgs e)
      {
         LinkFormat TheFormat = SymbolsSharingManager.ListOfSupportedFormat.GetByID("EM003");

         SaveFileDialog FileDialog = new SaveFileDialog();
         // Only the first file support entry is used, so the filter string "text|extension" holds
         // a single description and pattern pair.
         FileSupportInformation TheFileSupportInfo = TheFormat.ListOfFileSupportInformation[0];
         string FilterText = TheFileSupportInfo.FileOpenFilterText.ToString(Thread.CurrentThread.CurrentUICulture.Name, true) + "|" + TheFileSupportInfo.FileExtension;
         FileDialog.Filter = FilterText;
         // The suggested file name is computed before any link is created, so with 2 links it
         // offers "SUS Publish 3"; the link name below is read after CreatesInternalSourceLink and
         // has no space before the number.
         FileDialog.FileName = "SUS Publish " + (SymbolsSharingManager.LinkList.Count + 1).ToString();

         if (FileDialog.ShowDialog() == DialogResult.OK)
         {
            // The link is created only after the user confirms, so a dismissed dialog leaves no
            // new link behind.
            ISymbolsLink TheLink = SymbolsSharingManager.CreatesInternalSourceLink(null);
            TheLink.Name = "SUS Publish" + SymbolsSharingManager.LinkList.Count.ToString();
            PopulateLinkInformation(TheLink, TheFormat);

            // The target identifier must be set on the connection before PublishAs receives it.
            IConnectionTo TheDocument = TheLink.GetVirginConnection(TheFormat, SymbolsFormatAccess.Write);
            TheDocument.IdentifierName = FileDialog.FileName;
            TheLink.PublishAs(TheFormat, TheDocument, true);

            Close();
         }
      }

      /// <summary>
      /// Publishes without asking for a file and always closes the form.
      /// </summary>
      private void UITextEvent_Click(object sender, EventArgs e)
      {
         ISymbolsLink TheLink = SymbolsSharingManager.CreatesInternalSourceLink(null);
         TheLink.Name = "Dynamic Text Publisher " + SymbolsSharingManager.LinkList.Count.ToString();

         LinkFormat TheFormat = SymbolsSharingManager.ListOfSupportedFormat.GetByID("EM901");

         IConnectionTo TheDocument = TheLink.GetVirginConnection(TheFormat, SymbolsFormatAccess.Write);
         // With no file chosen, the link's own ID serves as the connection's target identifier.
         TheDocument.IdentifierName = TheLink.ID;
         PopulateLinkInformation(TheLink, TheFormat);

         TheLink.PublishAs(TheFormat, TheDocument, true);

         Close();
      }

      private void UIJSonFormat_Click(object sender, EventArgs e)
      {
         LinkFormat TheFormat = SymbolsSharingManager.ListOfSupportedFormat.GetByID("EM004");

         SaveFileDialog FileDialog = new SaveFileDialog();
         FileSupportInformation TheFileSupportInfo = TheFormat.ListOfFileSupportInformation[0];
         string FilterText = TheFileSupportInfo.FileOpenFilterText.ToString(Thread.CurrentThread.CurrentUICulture.Name, true) + "|" + TheFileSupportInfo.FileExtension;
         FileDialog.Filter = FilterText;
         FileDialog.FileName = "JSON Publish " + (SymbolsSharingManager.LinkList.Count + 1).ToString();

         if (FileDialog.ShowDialog() == DialogResult.OK)
         {
            ISymbolsLink TheLink = SymbolsSharingManager.CreatesInternalSourceLink(null);
            TheLink.Name = "JSON Publish" + SymbolsSharingManager.LinkList.Count.ToString();
            // PopulateLinkInformation must run before the assignments below, otherwise its shared
            // values would overwrite these format-specific ones.
            PopulateLinkInformation(TheLink, TheFormat);
            TheLink.Manufacturer = "Melrivel Electric";
            TheLink.EngineeringTool = "SymbolsSEditor";
            // ApplicativeID takes the format's version instead of the link ID that
            // PopulateLinkInformation stored, and the status becomes Professional rather than
            // Test.
            TheLink.ApplicativeID = TheFormat.Version;
            TheLink.ApplicativeVersion = "1.0";
            TheLink.SymbolsLinkSourceApplicativeStatus = SymbolsLinkSourceApplicativeStatus.Professional;

            IConnectionTo TheDocument = TheLink.GetVirginConnection(TheFormat, SymbolsFormatAccess.Write);
            TheDocument.IdentifierName = FileDialog.FileName;
            TheLink.PublishAs(TheFormat, TheDocument, true);

            Close();
         }
      }

      private void UIDSDFormat_Click(object sender, EventArgs e)
      {
         LinkFormat TheFormat = SymbolsSharingManager.ListOfSupportedFormat.GetByID("ES003");

         SaveFileDialog FileDialog = new SaveFileDialog();
         FileSupportInformation TheFileSupportInfo = TheFormat.ListOfFileSupportInformation[0];
         string FilterText = TheFileSupportInfo.FileOpenFilterText.ToString(Thread.CurrentThread.CurrentUICulture.Name, true) + "|" + TheFileSupportInfo.FileExtension;
         FileDialog.Filter = FilterText;
         FileDialog.FileName = "DSD Publish " + (SymbolsSharingManager.LinkList.Count + 1).ToString();

         if (FileDialog.ShowDialog() == DialogResult.OK)
         {
            ISymbolsLink TheLink = SymbolsSharingManager.CreatesInternalSourceLink(null);
            TheLink.Name = "DSD Publish" + SymbolsSharingManager.LinkList.Count.ToString();
            // Same sequence as the JSON handler; only the format ID, the tool name and the name
            // prefixes differ.
            PopulateLinkInformation(TheLink, TheFormat);
            TheLink.Manufacturer = "Melrivel Electric";
            TheLink.EngineeringTool = "DSD Builder";
            TheLink.ApplicativeID = TheFormat.Version;
            TheLink.ApplicativeVersion = "1.0";
            TheLink.SymbolsLinkSourceApplicativeStatus = SymbolsLinkSourceApplicativeStatus.Professional;

            IConnectionTo TheDocument = TheLink.GetVirginConnection(TheFormat, SymbolsFormatAccess.Write);
            TheDocument.IdentifierName = FileDialog.FileName;
            TheLink.PublishAs(TheFormat, TheDocument, true);

            Close();
         }
      }

      /// <summary>
      /// Fills the descriptive details shared by every predefined link: the format's manufacturer,
      /// a fixed tool name and version, and Test status. The JSON and DSD links then set their own.
      /// </summary>
      private void PopulateLinkInformation(ISymbolsLink TheLink, LinkFormat TheFormat)
      {
         TheLink.Manufacturer = TheFormat.Manufacturer;
         TheLink.EngineeringTool = "SSB Sample Application";
         // By default the link's own ID doubles as its applicative ID.
         TheLink.ApplicativeID = TheLink.ID;
         TheLink.ApplicativeVersion = "1.0";
         // The link comment copies the format's module description through CloneFrom, not by
         // assigning the reference.
         TheLink.Comment.CloneFrom(TheFormat.ModuleDescription);
         TheLink.SymbolsLinkSourceApplicativeStatus = SymbolsLinkSourceApplicativeStatus.Test;
      }
   }
}
