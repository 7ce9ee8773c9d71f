/*
 * A dialog for picking one culture code from a fixed list, less any codes the caller excludes. The
 * constructor fills the combo box, and InvalidateLanguageCodes removes entries and refills it.
 * Choosing an entry stores its SSBCode in SelectedLanguage, and the buttons close the dialog with
 * OK or Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JaldeMex;
using System.Globalization;

namespace SymbolsDisplay.SpecificControls
{
	public partial class AddNewLanguage : Form
	{
		bool _ComboBoxPopulated;
		public string SelectedLanguage;

		List<string> PossibleLanguages = new List<string>
		{
			"cs-CZ",
			"de-DE",
			"en-GB",
			"es-ES",
			"fr-FR",
			"it-IT",
			"ja-JP",
			"pt-BR",
			"tr-TR",
			"zh-CHS",
		};

		public AddNewLanguage()
		{
			InitializeComponent();

			PopulateLanguages();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			if(!_ComboBoxPopulated)
				PopulateLanguages();
		}

		/// <summary>
		/// Removes the first match of each given code and ignores codes not in the list, then
		/// rebuilds the combo box.
		/// </summary>
		public void InvalidateLanguageCodes(string[] InvalidLanguages)
		{
			foreach(string TheString in InvalidLanguages)
			{
				int index = -1;
				int count = 0;
				// count follows the position, so index ends at the match or stays -1.
				foreach(string PossibleString in PossibleLanguages)
				{
					if(TheString != PossibleString)
					{
						count++;
						continue;
					}

					index = count;
					break;
				}

				if(index != -1)
					PossibleLanguages.RemoveAt(index);
			}

			PopulateLanguages();
		}

		private void PopulateLanguages()
		{
			UIListOfLanguages.Items.Clear();
			foreach(string TheString in PossibleLanguages)
			{
				LanguageListEntry TheLanguage = new LanguageListEntry(new CultureInfo(TheString).Name, true);
				UIListOfLanguages.Items.Add(TheLanguage);
			}

			// After Clear the index is -1, so selecting 0 raises SelectedIndexChanged, which sets
			// SelectedLanguage and enables OK.
			if(UIListOfLanguages.Items.Count > 0)
				UIListOfLanguages.SelectedIndex = 0;

			_ComboBoxPopulated = true;
		}

		private void UIListOfLanguages_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(UIListOfLanguages.SelectedItem != null)
				SelectedLanguage = (UIListOfLanguages.SelectedItem as LanguageListEntry).SSBCode;

			// With no selection OK is disabled, and SelectedLanguage keeps its earlier value.
			UIOk.Enabled = UIListOfLanguages.SelectedItem != null;
		}

		private void UIOk_Click(object sender, EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		private void UICancel_Click(object sender, EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		}
	}
}
