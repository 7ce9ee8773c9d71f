using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
    /// <summary>
    /// Choice of the type of a symbol, a field or an array element: a basic kind, or one of the
    /// data types of the link. A double click on a chosen data type asks to show it
    /// (OnCrossLinkDisplayRequested); a choice of the user raises OnSelectionChanged.
    /// </summary>
    public class DataTypeComboBox : UserControl
    {
        private SEComboBox _Combo;
        private ISymbolsLink _Link;
        private DataTypeKind _Kind;
        private DataTypeBase _ComplexDataType;
        private DataTypeBase _UnSelectableDataType;
        private bool _Filling;

        /// <summary>An entry of the list: a basic kind or a data type.</summary>
        private class Entry
        {
            public DataTypeKind Kind;
            public DataTypeBase DataType;

            public override string ToString()
            {
                return DataType != null ? DataType.Name : Kind.ToString();
            }
        }

        public DataTypeComboBox()
        {
            _Combo = new SEComboBox();
            _Combo.Dock = DockStyle.Fill;
            _Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            _Combo.SelectionChangeCommitted += new EventHandler(Combo_SelectionChangeCommitted);
            _Combo.DoubleClick += new EventHandler(Combo_DoubleClick);
            Controls.Add(_Combo);
            BackColor = ZallanexColors.SEBackGround;
        }

        /// <summary>The link whose data types are offered.</summary>
        public ISymbolsLink Link
        {
            get { return _Link; }
            set { _Link = value; FillList(); }
        }

        public DataTypeKind Kind
        {
            get { return _Kind; }
            set { _Kind = value; SelectCurrent(); }
        }

        /// <summary>The data type chosen; null for a basic kind.</summary>
        public DataTypeBase ComplexDataType
        {
            get { return _ComplexDataType; }
            set
            {
                _ComplexDataType = value;
                if (value != null) _Kind = DataTypeBase.ConvertAsDataTypeKind(value.Kind);
                SelectCurrent();
            }
        }

        /// <summary>A data type that is not offered (the type being edited itself).</summary>
        public DataTypeBase UnSelectableDataType
        {
            get { return _UnSelectableDataType; }
            set { _UnSelectableDataType = value; FillList(); }
        }

        /// <summary>The type name as the engineering tool gives it, shown as tooltip.</summary>
        public string UserVisibleType
        {
            set { new ToolTip().SetToolTip(_Combo, value ?? string.Empty); }
        }

        public bool ReadOnly
        {
            get { return _Combo.ReadOnly; }
            set { _Combo.ReadOnly = value; }
        }

        public event EventHandler OnSelectionChanged;
        public event EventHandler OnCrossLinkDisplayRequested;

        private void FillList()
        {
            _Filling = true;
            _Combo.Items.Clear();
            foreach (DataTypeKind K in Enum.GetValues(typeof(DataTypeKind)))
            {
                if (K > DataTypeKind.Undefined && K < DataTypeKind.LastBasicType && !HasEntry(K))
                    _Combo.Items.Add(new Entry { Kind = K });
            }
            if (_Link != null)
            {
                foreach (DataTypeBase T in _Link.DataTypes.AllDataTypes())
                    if (T != _UnSelectableDataType)
                        _Combo.Items.Add(new Entry { Kind = DataTypeBase.ConvertAsDataTypeKind(T.Kind), DataType = T });
            }
            _Filling = false;
            SelectCurrent();
        }

        private bool HasEntry(DataTypeKind K)
        {
            foreach (Entry E in _Combo.Items)
                if (E.DataType == null && E.Kind == K) return true;
            return false;
        }

        private void SelectCurrent()
        {
            _Filling = true;
            _Combo.SelectedIndex = -1;
            foreach (Entry E in _Combo.Items)
            {
                if ((_ComplexDataType != null && E.DataType == _ComplexDataType) || (_ComplexDataType == null && E.DataType == null && E.Kind == _Kind))
                {
                    _Combo.SelectedItem = E;
                    break;
                }
            }
            _Filling = false;
        }

        private void Combo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            Entry Chosen = _Combo.SelectedItem as Entry;
            if (_Filling || Chosen == null || ReadOnly) return;
            _Kind = Chosen.Kind;
            _ComplexDataType = Chosen.DataType;
            if (OnSelectionChanged != null) OnSelectionChanged(this, e);
        }

        private void Combo_DoubleClick(object sender, EventArgs e)
        {
            if (_ComplexDataType != null && OnCrossLinkDisplayRequested != null) OnCrossLinkDisplayRequested(this, e);
        }
    }
}
