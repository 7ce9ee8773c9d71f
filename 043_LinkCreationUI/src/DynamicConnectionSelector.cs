/*
 * A user control that edits an IConnectionTo's parameters in the embedded inspector. Select calls
 * Connect on it and then raises OnOK, while Cancel only raises OnCancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using LinkCreationUI.Connections;
using JaldeMex.SymbolSharing;

namespace LinkCreationUI
{
    public partial class DynamicConnectionSelector: UserControl
    {
        IConnectionTo _ConnectionTo;
        public DynamicConnectionSelector()
        {
            InitializeComponent();
        }

        public event EventHandler OnOK;
        public event EventHandler OnCancel;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IConnectionTo ConnectionTo
        {
          get { return _ConnectionTo; }
          set 
          {
              _ConnectionTo = value;
              // The value must be non-null, because its Parameters are read as soon as it is
              // assigned.
              UIConnectionParameterInspector.ParameterList = _ConnectionTo.Parameters;
          }
        }

        private void UIOK_Click(object sender, EventArgs e)
        {
            // With no connection assigned, Select does nothing. If Connect throws, OnOK is not
            // raised.
            if (_ConnectionTo != null)
            {
                _ConnectionTo.Connect();
                if (OnOK != null) OnOK(this, null);
            }
        }

        private void UICancel_Click(object sender, EventArgs e)
        {
            if (OnCancel != null) OnCancel(this, null);

        }

    }
}
