using System;
using System.IO;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace TortaTor
{
	/// <summary>
	/// Imports the data types and symbols of a symbol file into the link being edited: the file is
	/// read through the format that owns its extension, and its content is copied into TargetLink.
	/// The dialog ends with OK only when the file was read and copied.
	/// </summary>
	public class ImportContentDialog : Form
	{
		private readonly TextBox UIFileName = new TextBox();
		private readonly Button UIBrowse = new Button();
		private readonly Button UIImport = new Button();
		private readonly Button UICancel = new Button();

		public ImportContentDialog()
		{
			Text = "Import Content";
			ClientSize = new System.Drawing.Size(480, 70);
			StartPosition = FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			UIFileName.SetBounds(8, 10, 380, 20);
			UIBrowse.SetBounds(395, 8, 75, 23);
			UIBrowse.Text = "Browse...";
			UIImport.SetBounds(314, 40, 75, 23);
			UIImport.Text = "Import";
			UICancel.SetBounds(395, 40, 75, 23);
			UICancel.Text = "Cancel";
			UICancel.DialogResult = DialogResult.Cancel;
			UIBrowse.Click += UIBrowse_Click;
			UIImport.Click += UIImport_Click;
			Controls.AddRange(new Control[] { UIFileName, UIBrowse, UIImport, UICancel });
			AcceptButton = UIImport;
			CancelButton = UICancel;
		}

		public ISymbolsLink TargetLink { get; set; }

		public string FileName
		{
			get { return UIFileName.Text; }
			set { UIFileName.Text = value; }
		}

		/// <summary>The first format that reads files with the extension of FileName.</summary>
		private static LinkFormat FormatForFile(string FileName)
		{
			string Pattern = "*" + Path.GetExtension(FileName).ToLowerInvariant();
			foreach (LinkFormat F in SymbolsSharingManager.ListOfSupportedFormat)
			{
				if (F.FormatAccess == SymbolsFormatAccess.ReadTarget) continue;
				foreach (FileSupportInformation I in F.ListOfFileSupportInformation)
				{
					if (string.Equals(I.FileExtension, Pattern, StringComparison.OrdinalIgnoreCase)) return F;
				}
			}
			return null;
		}

		private void UIBrowse_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog D = new OpenFileDialog())
			{
				string Filter = string.Empty;
				foreach (LinkFormat F in SymbolsSharingManager.ListOfSupportedFormat)
				{
					if (F.FormatAccess == SymbolsFormatAccess.ReadTarget) continue;
					foreach (FileSupportInformation I in F.ListOfFileSupportInformation)
					{
						Filter += (Filter.Length > 0 ? "|" : string.Empty) + I.FileOpenFilterText + "|" + I.FileExtension;
					}
				}
				D.Filter = Filter;
				if (D.ShowDialog(this) == DialogResult.OK) UIFileName.Text = D.FileName;
			}
		}

		private void UIImport_Click(object sender, EventArgs e)
		{
			DialogResult = Import() ? DialogResult.OK : DialogResult.Abort;
		}

		/// <summary>Reads FileName into a link of its own, copies its content into TargetLink, then drops that link.</summary>
		public bool Import()
		{
			if (TargetLink == null || !File.Exists(FileName)) return false;
			LinkFormat Format = FormatForFile(FileName);
			if (Format == null) return false;
			ProjectManager.DoNotAddEditorForAddedLinks = true;
			ISymbolsLink Source = null;
			try
			{
				Source = SymbolsSharingManager.CreatesInternalSourceLink(null, Format.ID, FileName, new ConnectionParameterSettingList());
				if (Source == null) return false;
				LinkCloner.CloneContent(Source, TargetLink);
				return Source.DataErrors.Count == 0;
			}
			finally
			{
				if (Source != null) SymbolsSharingManager.LinkList.Remove(Source);
				ProjectManager.DoNotAddEditorForAddedLinks = false;
			}
		}
	}
}
