/*
 * Shows the allowed values of a range definition in a list and lets the user delete them or,
 * through the "+" menu, start adding one. Assigning Ranges enables the control only for a usable
 * data type, and UpdateDisplay rebuilds the list by wrapping each entry in a RangeValueItem with
 * the current language. The selection is cached in _SelectedValue and handed to the simple-value
 * editor when EditingSimpleValue turns on. That editor replaces the list until its OnClose event
 * turns the flag off again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.SpecificControls
{
	public partial class RangeListView : System.Windows.Forms.UserControl
	{
		RangeDefinition _Ranges = null;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ReadOnly
		{ get { return _ReadOnly; } set { _ReadOnly = value; UIEditPanel.Visible = !_ReadOnly; } }
		bool _ReadOnly = false;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RangeDefinition Ranges
		{
			get { return _Ranges; }
			set
			{
				_Ranges = value;
				// The control is enabled only when a definition is set and its data type is
				// specified and has an integer value below 22; otherwise the whole control is
				// greyed out.
				this.Enabled = ((_Ranges != null) && 
					(_Ranges.RangeValueDataType != DataTypeKind.UnspecifiedDataTypeKind) &&
					((int)(_Ranges.RangeValueDataType) < 22));
				// An open simple-value editor is asked to remove itself, since it was given the
				// previous definition.
				if(_SimpleValueEditArea != null)
					_SimpleValueEditArea.RemoveThisControl(); ;
			}
		}

		string _InitialLanguage = null;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string InitialLanguage
		{
			get { return _InitialLanguage; }
			set
			{
				// Only a real change acts: with an editor open the language goes to it, otherwise
				// the list is rebuilt so the item text follows the new language.
				if (_InitialLanguage != value)
				{
					_InitialLanguage = value;

					if (_SimpleValueEditArea != null)
						_SimpleValueEditArea.InitialLanguage = _InitialLanguage;
					else UpdateDisplay();
				}
			}
		}

		public RangeListView()
		{
			InitializeComponent();
		}

		public void UpdateDisplay()
		{
			int sel = UIRangeListBox.SelectedIndex;
			UIRangeListBox.BeginUpdate();
			// Every item is recreated from the definition, so the list mirrors _Ranges; with no
			// definition it stays empty.
			UIRangeListBox.Items.Clear();
			if (_Ranges != null)
			{
				// RangeValueItem throws when _InitialLanguage is null or empty, so the language
				// must be set before any entry is listed.
				foreach (AllowedValues allowedV in (_Ranges))
					UIRangeListBox.Items.Add(new RangeValueItem(allowedV, _InitialLanguage));
			}
			UIRangeListBox.EndUpdate();
		}

		private bool Editing { get { return _Editing; } set { } } bool _Editing = false;
		private bool EditingSimpleValue { 
			get { return _EditingSimpleValue; } 
			set 
			{ 
				if (value != _EditingSimpleValue) 
				{ 
					_EditingSimpleValue = value;
					// The add/delete panel stays disabled while the editor is open.
					UIEditPanel.Enabled = !_EditingSimpleValue;
					if(_EditingSimpleValue)
					{
						SuspendLayout();
						_SimpleValueEditArea = new RangeSimpleValueEditor(this);
						_SimpleValueEditArea.Dock = DockStyle.Fill;
						Controls.Add(_SimpleValueEditArea);
						_SimpleValueEditArea.Ranges = _Ranges;
						_SimpleValueEditArea.InitialLanguage = _InitialLanguage;
						// The cached selection is passed on only if it is a SimpleValue; any other
						// kind gives the editor null.
						_SimpleValueEditArea.SimpleValue = _SelectedValue as SimpleValue;
						ResumeLayout(true);
						_SimpleValueEditArea.OnClose += new EventHandler(SimpleValueEditArea_OnClose);
						UIRangeListBox.Visible = false;
					}
					else 
					{
						if(_SimpleValueEditArea != null)
						{
							_SimpleValueEditArea.OnClose -= new EventHandler(SimpleValueEditArea_OnClose);
							_SimpleValueEditArea = null;
						}
						UIRangeListBox.Visible = true;
					}
				} 
			} 
		} bool _EditingSimpleValue = false;

		RangeSimpleRangeEditor EditArea;
		RangeSimpleValueEditor _SimpleValueEditArea;
		AllowedValues _SelectedValue = null;

		private void UIRangeListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Delete is usable only while an entry is selected, and the selected entry's value is
			// cached for the editor.
			btDelete.Enabled = (UIRangeListBox.SelectedIndex > -1);
			if (UIRangeListBox.SelectedIndex >= 0)
				_SelectedValue = (UIRangeListBox.SelectedItem as RangeValueItem).Item;
			else _SelectedValue = null;
		}

		private void UIAddValue_Click(object sender, EventArgs e)
		{
			// The menu opens at the top-left corner of the "+" button and offers either a value or
			// a range to add.
			UIAddContextMenu.Show(UIAddValue, 0, 0);
		}

		private void EditArea_OnClose(object sender, EventArgs e)
		{
			Editing = false;
		}

		private void SimpleValueEditArea_OnClose(object sender, EventArgs e)
		{
			EditingSimpleValue = false;
		}

		private void UIDelete_Click(object sender, EventArgs e)
		{
			// The entry is removed from the underlying definition and the list is then rebuilt.
			if (UIRangeListBox.SelectedIndex > -1)
			{
				_Ranges.Remove((UIRangeListBox.SelectedItem as RangeValueItem).Item);
				UpdateDisplay();
			}
		}

		private void UIAddSimpleValueMenu_Click(object sender, EventArgs e)
		{

		}

		private void UIAddSimpleRangeMenu_Click(object sender, EventArgs e)
		{
			Editing = true;
		}
	}

	internal class RangeValueItem
	{
		AllowedValues _Item;
		string _TargetLanguage;

		public RangeValueItem(AllowedValues WithItem, string TargetLanguage)
		{
			_Item = WithItem;
			_TargetLanguage = TargetLanguage;
			if (string.IsNullOrEmpty(_TargetLanguage))
				throw new ArgumentNullException("TargetLanguage");
		}

		public AllowedValues Item { get { return _Item; } }

		/// <summary>
		/// The entry's text is the wrapped value's own ToString.
		/// </summary>
		public override string ToString()
		{
			return _Item.ToString();
		}
	}

}
