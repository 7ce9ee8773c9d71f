using System;
using System.Windows.Forms;
using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.SpecificControls
{
    /// <summary>
    /// The values of an enumeration type as a list (name, value, comment in the display language).
    /// The list is read-only here; values are edited one at a time in the enumeration value editor.
    /// </summary>
    public class EnumerationValueListView : UserControl
    {
        private ListView _List;
        private EnumerationValuesList _ValueList;
        private string _InitialLanguage;
        private bool _ReadOnly;

        public EnumerationValueListView()
        {
            _List = new ListView();
            _List.Dock = DockStyle.Fill;
            _List.View = View.Details;
            _List.FullRowSelect = true;
            _List.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _List.BorderStyle = BorderStyle.None;
            _List.Columns.Add("Name", 140);
            _List.Columns.Add("Value", 80);
            _List.Columns.Add("Comment", 200);
            Controls.Add(_List);
            BackColor = ZallanexColors.SEBackGround;
        }

        /// <summary>The values shown; the list is filled again on each assignment.</summary>
        public EnumerationValuesList ValueList
        {
            get { return _ValueList; }
            set { _ValueList = value; FillList(); }
        }

        /// <summary>The language the comments are shown in.</summary>
        public string InitialLanguage
        {
            get { return _InitialLanguage; }
            set { _InitialLanguage = value; FillList(); }
        }

        public bool ReadOnly
        {
            get { return _ReadOnly; }
            set { _ReadOnly = value; }
        }

        private void FillList()
        {
            _List.BeginUpdate();
            _List.Items.Clear();
            if (_ValueList != null)
            {
                foreach (ValueOfEnumerationDataType Value in _ValueList)
                {
                    string Comment = string.IsNullOrEmpty(_InitialLanguage) ? Value.Comment.ToString() : Value.Comment.ToString(_InitialLanguage, true);
                    ListViewItem Item = new ListViewItem(new[] { Value.Name, Convert.ToString(Value.Value), Comment });
                    Item.Tag = Value;
                    _List.Items.Add(Item);
                }
            }
            _List.EndUpdate();
        }
    }
}
