/*
 * A user control that finishes setting up a link from a LinkFactory. It shows the connection's
 * identifier and parameters, lists the factory's symbol containers in a drop-down, and enables the
 * open button whenever the factory reports that symbols can be accessed. Setting TheLinkFactory
 * fills these controls and subscribes to the factory's and the connection's events. The open and
 * cancel paths unsubscribe again before hiding the control or raising their outcome event. The
 * identifier flows both ways: edits in the text box write the connection's IdentifierName, and the
 * connection's name-change event writes it back.
 */
using System;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;
using LinkCreationUI.Connections;

namespace LinkCreationUI
{
    public partial class DynamicConnectionConfiguration : UserControl, ICreationProcess
    {


        LinkFactory _LinkFactory;
        /// <summary>
        /// True while FillLinkContainers rebuilds the combo box, so that
        /// UIContainers_SelectedIndexChanged ignores these programmatic selections instead of
        /// calling SelectSymbolsContainer on the factory.
        /// </summary>
        bool _SymbolsContainerModification;
        /// <summary>
        /// The first parameter flagged IsConnectionIdentifier, or null if none is flagged; its
        /// value changes are copied into the connection's IdentifierName.
        /// </summary>
        ConnectionParameter _ConnectionIdentifier;
        /// <summary>
        /// When true, the open button creates the link itself; when false it only raises
        /// OnLinkCreationRequest and leaves creation to the subscriber.
        /// </summary>
        bool _AutoCreateTheLink = true;
        public DynamicConnectionConfiguration()
        {
            InitializeComponent();
        }

        public LinkFactory TheLinkFactory
        {
            get { return _LinkFactory; }
            // Assigning a non-null factory runs Configure, which subscribes to its events.
            // DetachFromLinkFactory later unsubscribes from whichever factory is held at that
            // moment.
            set
            {
                _LinkFactory = value;
                Configure();
            }
        }
        public bool AutoCreateTheLink
        {
            get { return _AutoCreateTheLink; }
            set { _AutoCreateTheLink = value; }
        }
        public event NotifyMessageEventHandler NotifyMessage; // not yet Implemented

        public event EventHandler OnLinkCreated;
        // To be called when a link is open. The link can only be opened
        // If the symbols can be accessed. So this callback evaluate
        // the criterea for scanning symbols to be ready for create the link
        public event EventHandler OnLinkCreationRequest;
        // To be called when a the creation process have been canceled.
        public event EventHandler OnLinkCreationCancelled;

        /// <summary>
        /// A null factory stops here with nothing subscribed. The parameter inspector starts hidden
        /// in the designer and is shown only when the connection has at least one parameter. The
        /// factory events are subscribed even when Connection is null.
        /// </summary>
        void Configure()
        {
            if (_LinkFactory==null) return;
            if (_LinkFactory.Connection != null)
            {
                UIConnectionIdentifier.Text = _LinkFactory.Connection.IdentifierName;
                UIConnectionParameterInspector.ParameterList = _LinkFactory.Connection.Parameters;
                if (_LinkFactory.Connection.Parameters.Count>0)
                    UIConnectionParameterInspector.Visible = true;
                FillLinkContainers();


            }


            AttachToLinkFactory();
        }
        void AttachToLinkFactory()
        {
            // Removed in the same set by DetachFromLinkFactory, so any handler added here needs a
            // matching removal there.
            TheLinkFactory.OnReadyToAccessSymbolsChanged +=OnTheLinkFactoryReadyToAccessSymbolsChanged;
            TheLinkFactory.OnNeedToSelectLinkContainerChanged +=TheLinkFactory_OnNeedToSelectLinkContainerChanged;
            TheLinkFactory.OnSupportedFormatsChanged +=TheLinkFactory_OnSupportedFormatsChanged;
            TheLinkFactory.OnSelectedFormatChanged +=TheLinkFactory_OnSelectedFormatChanged;
            AttachToConnectionIndentifierParameter();


        }

        /// <summary>
        /// The break means only the first identifier-flagged parameter is tracked, even if several
        /// are flagged.
        /// </summary>
        void AttachToConnectionIndentifierParameter()
        {
            if (_LinkFactory.Connection == null) return;
            _LinkFactory.Connection.OnIdentifierNameChanged += Connection_OnIdentifierNameChanged;
            foreach (ConnectionParameter oneparam in _LinkFactory.Connection.Parameters)
            {
                if (oneparam.IsConnectionIdentifier)
                {
                    _ConnectionIdentifier = oneparam;
                    _ConnectionIdentifier.OnConnectionParameterValueChanged += _ConnectionIdentifier_OnConnectionParameterValueChanged;
                    break;
                }
            }
        }

        void Connection_OnIdentifierNameChanged(IConnectionTo TheConnection)
        {
            UIConnectionIdentifier.Text = _LinkFactory.Connection.IdentifierName;
        }

        void _ConnectionIdentifier_OnConnectionParameterValueChanged(ConnectionParameter Sender)
        {
            _LinkFactory.Connection.IdentifierName = _ConnectionIdentifier.Value;
        }

        /// <summary>
        /// Reverses AttachToLinkFactory and also clears the inspector's parameter list. It reads
        /// TheLinkFactory without a null check, so a factory must have been assigned first.
        /// </summary>
        void DetachFromLinkFactory()
        {

                TheLinkFactory.OnReadyToAccessSymbolsChanged -= OnTheLinkFactoryReadyToAccessSymbolsChanged;
                TheLinkFactory.OnNeedToSelectLinkContainerChanged -= TheLinkFactory_OnNeedToSelectLinkContainerChanged;
                TheLinkFactory.OnSupportedFormatsChanged -= TheLinkFactory_OnSupportedFormatsChanged;
                TheLinkFactory.OnSelectedFormatChanged -= TheLinkFactory_OnSelectedFormatChanged;

                if (_LinkFactory.Connection != null)
                    _LinkFactory.Connection.OnIdentifierNameChanged -= Connection_OnIdentifierNameChanged;
                if (_ConnectionIdentifier != null)
                    _ConnectionIdentifier.OnConnectionParameterValueChanged -= _ConnectionIdentifier_OnConnectionParameterValueChanged;
                UIConnectionParameterInspector.ParameterList = null;

        }


        /// <summary>
        /// For example, with containers labelled A and B and B selected in the factory, the list
        /// becomes A, B with B chosen and the panel shown. With no containers the list is emptied
        /// and the panel hidden. The selection is matched by label text.
        /// </summary>
        void FillLinkContainers()
        {
            _SymbolsContainerModification = true;
            if (TheLinkFactory.AvailableSymbolContainer.Count > 0)
            {
                cbContainers.Items.Clear();
                foreach (SymbolsContainerIdentifier oneidentifier in TheLinkFactory.AvailableSymbolContainer)
                {
                    cbContainers.Items.Add(oneidentifier.Label);
                }
                if (TheLinkFactory.SelectedSymbolsContainer != null)
                {
                    cbContainers.SelectedItem = TheLinkFactory.SelectedSymbolsContainer.Label;
                }
                ContainerPanel.Visible = true;
            }
            else
            {
                cbContainers.Items.Clear();
                ContainerPanel.Visible = false;
            }
            _SymbolsContainerModification = false;
        }
        /// <summary>
        /// On the auto path the control detaches, hides and calls CreatesTheLink before raising
        /// OnLinkCreated. Otherwise it detaches and raises OnLinkCreationRequest only when a
        /// handler is attached; with no handler the click does nothing.
        /// </summary>
        void UICreates_Click(object sender, EventArgs e)
        {
            if (_AutoCreateTheLink)
            {
                DetachFromLinkFactory();
                this.Hide();
                TheLinkFactory.CreatesTheLink(null, null);
                if (OnLinkCreated != null) OnLinkCreated(this, null);

            }

            else
            {
                if (OnLinkCreationRequest != null)
                {
                    DetachFromLinkFactory();
                    OnLinkCreationRequest(this, null);
                }
            }
        }    
        

        /// <summary>
        /// Detaching before the event is raised means later factory changes no longer reach this
        /// control.
        /// </summary>
        void UICancel_Click(object sender, EventArgs e)
        {
            DetachFromLinkFactory();
            this.Hide();
            if (OnLinkCreationCancelled != null) OnLinkCreationCancelled(this, null);

        }
        /// <summary>
        /// Any exception from setting IdentifierName is shown in an error dialog, and the text box
        /// keeps what was typed.
        /// </summary>
        private void UIConnectionIdentifier_OnValueChanged(object sender, EventArgs e)
        {
            try
            {
                _LinkFactory.Connection.IdentifierName = UIConnectionIdentifier.Text;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Invalid Connection Identifier", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Maps the chosen label back to its identifier; the first container with a matching label
        /// wins, and no match selects nothing.
        /// </summary>
        private void UIContainers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_SymbolsContainerModification) return;
            string selectedLabel = cbContainers.SelectedItem.ToString();

            foreach (SymbolsContainerIdentifier oneidentifier in TheLinkFactory.AvailableSymbolContainer)
            {
                if (oneidentifier.Label == selectedLabel)
                {
                    TheLinkFactory.SelectSymbolsContainer(oneidentifier);
                    break;
                }
            }
        }

        void TheLinkFactory_OnSelectedFormatChanged(object Obj, ISymbolsLink LinkInfo)
        {
            // This only ever shows the inspector and never hides it.
            if (_LinkFactory.Connection.Parameters.Count > 0)
                UIConnectionParameterInspector.Visible = true;
          
        }
        /// <summary>
        /// The handler does not inspect the new format list: every raise of this event runs the
        /// full cancel path.
        /// </summary>
        void TheLinkFactory_OnSupportedFormatsChanged(object Obj, ISymbolsLink LinkInfo)
        {

            // No Supported format, cancel
            UICancel_Click(null, null);


        }
        private void TheLinkFactory_OnNeedToSelectLinkContainerChanged(object Obj, ISymbolsLink LinkInfo)
        {
            // Focus moves to the container list only when the factory reports that a container
            // must be chosen.
            if (TheLinkFactory.NeedToSelectLinkContainer)
            {
                cbContainers.Focus();
            }

        }

        void OnTheLinkFactoryReadyToAccessSymbolsChanged(object Obj, ISymbolsLink LinkInfo)
        {
            // The open button starts disabled in the designer and from here on mirrors
            // ReadyToAccessSymbols.
            UIOpen.Enabled = TheLinkFactory.ReadyToAccessSymbols;
        }

        private void OnTheLinkFactoryNeedToDefineConnectionChanged(object Obj, ISymbolsLink LinkInfo)
        {
           
        }





    }
}
