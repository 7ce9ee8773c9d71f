/*
 * Shows one EnumerationDataType in an editor panel and keeps the panel and the item in step in
 * both directions. Setting DataType first detaches from the old item, then sets read-only state
 * and binds sub-editors (InitializeUI), subscribes to the item's change events (AttachEvents), and
 * finally pulls every value into the controls (UpdateDisplay). Item events go to the When*
 * methods, which always re-read _DisplayedItem and ignore their argument, so UpdateDisplay can
 * call them all with null. Edits from the controls, wired in AttachToUI, are checked and written
 * back to the item by the UI*_On* handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using JaldeMex.SymbolSharing;
using Utility = JaldeMex.SymbolSharing.Utility;
using SymbolsDisplay.SpecificControls;
using JaldeMex;

namespace SymbolsDisplay
{
    public partial class EnumerationDataTypeInfo : BaseInfo
    {
        /// <summary>
        /// Item being shown; null until the constructor or the DataType setter gives it one. Event
        /// subscriptions exist only while it is non-null, and Dispose detaches them before clearing
        /// it.
        /// </summary>
        private EnumerationDataType _DisplayedItem;

        #region constructeur
        /// <summary>
        /// Constructeur & initialisateur de la classe
        /// </summary>
        public EnumerationDataTypeInfo( EnumerationDataType TheDataType, String WithTargetInfoDisplayLanguage )
            : base( WithTargetInfoDisplayLanguage )
        {
            // Controls must exist before anything below touches them.
            InitializeComponent();

            // Within this class the item is only stored here; binding controls and subscribing to
            // its events are done by the DataType setter.
            _DisplayedItem = TheDataType;

            //Change the Colors
            UIItemName.ForeColor = ZallanexColors.SEGreenLevel3;

            // The check runs after the controls are built and the base constructor has already
            // received the language; a null or empty language ends construction with
            // ArgumentNullException.
            if ( String.IsNullOrEmpty( WithTargetInfoDisplayLanguage ) )
            {
                throw new ArgumentNullException( "WithTargetInfoDisplayLanguage" );
            }
        }
        #endregion

        #region ### Propriétées
        /// <summary>
        /// Données a afficher
        /// </summary>
        public EnumerationDataType DataType
        {
            set
            {
                // Detaching first unhooks the old item and clears the sub-editors that held its
                // objects, so a later change on the old item no longer repaints this panel.
                DetachEvents();
                _DisplayedItem = value;
                // InitializeUI reads value.AttachedToLink at once, so the value must not be null.
                InitializeUI();
                AttachEvents();
                // Runs after AttachEvents so the controls show current values before any further
                // change notification arrives.
                UpdateDisplay();
            }
            get { return _DisplayedItem; }
        }
        #endregion

        #region ### Private Methode
        protected override void LocalizeUI()
        {
            // Both editors show multilingual text and need the display language.
            UIComment.InitialLanguage = this.TargetInfoDisplayLanguage;
            UIEnumerationValueListView.InitialLanguage = this.TargetInfoDisplayLanguage;
        }

        /// <summary>
        /// Mise a jour des valeurs des zones de saisie du contrôle
        /// </summary>
        protected override void UpdateDisplay()
        {
            // The parameter is ignored by every When* method, so null is enough to force a
            // refresh. ID has no change event subscribed in AttachEvents, so UIID is refreshed
            // only through this call.
            this.WhenIDChanged( null );
            this.WhenNameChanged( null );
            this.WhenCommentChanged( null );
            this.WhenSignatureChanged( null );
            this.WhenOriginChanged( null );

            //Sp changes
            this.WhenAccessChanged( null );
            this.WhenExternDataSizeChanged( null );
            this.WhenBitsDefinitionChanged( null );
            this.WhenBaseTypeChanged( null );
            this.WhenSizeChanged( null );
        }

        protected override void InitializeUI()
        {
            // True means the item is editable; every editor below becomes read-only when the
            // attached link is read-only.
            Boolean value = !_DisplayedItem.AttachedToLink.ReadOnly;

            this.UIID.ReadOnly = ! value;
            this.UIName.ReadOnly = !value;
            this.UIComment.ReadOnly = !value;
            // Comment, value list and data-state extension editors receive the item's own objects
            // rather than copied text; DetachEvents later clears the comment and extension
            // bindings.
            this.UIComment.Comment = _DisplayedItem.Comment;
            this.UIOrigin.Origin = _DisplayedItem.Origin;
            this.UIOrigin.ReadOnly = !value;
            this.UISignature.ReadOnly = !value;

            //Specific
            this.UIAccess.ReadOnly = ! value;
            this.UIExternDataSize.ReadOnly = ! value;
            this.UIBaseOfType.ReadOnly = ! value;
            this.UIEnumerationValueListView.ValueList = _DisplayedItem.Values;
            this.UIEnumerationValueListView.ReadOnly = ! value;
            this.UIStringLengthOrBitsDefinition.ReadOnly = ! value;

            this.UIDataStateExtensionDisplay.ReadOnly = ! value;
            this.UIDataStateExtensionDisplay.DataStateExtension = _DisplayedItem.ItemExtension;
        }

        protected override void AttachEvents()
        {
            // Guard allows the setter to run when no item was shown before.
            if ( _DisplayedItem != null )
            {
                // Common properties (name, comment, signature, origin) use
                // ItemCommonPropertiesEventHandler; the type-specific ones below use
                // DataTypeEventHandler.
                _DisplayedItem.OnNameChanged += new ItemCommonPropertiesEventHandler( this.WhenNameChanged );
                _DisplayedItem.OnCommentChanged += new ItemCommonPropertiesEventHandler( this.WhenCommentChanged );
                _DisplayedItem.OnSignatureChanged += new ItemCommonPropertiesEventHandler( this.WhenSignatureChanged );
                _DisplayedItem.OnOriginChanged += new ItemCommonPropertiesEventHandler( this.WhenOriginChanged );

                //Sp changes
                _DisplayedItem.OnAccessModeChanged += new DataTypeEventHandler( this.WhenAccessChanged );
                _DisplayedItem.OnExternDataSizeChanged += new DataTypeEventHandler( this.WhenExternDataSizeChanged );
                _DisplayedItem.OnBitsDefinitionChanged += new DataTypeEventHandler( this.WhenBitsDefinitionChanged );
                _DisplayedItem.OnBaseTypeChanged += new DataTypeEventHandler( this.WhenBaseTypeChanged );
                _DisplayedItem.OnSizeChanged += new DataTypeEventHandler( this.WhenSizeChanged );
            }
        }

        protected override void DetachEvents()
        {
            if ( _DisplayedItem != null )
            {
                // Removing a freshly built delegate works because delegates compare equal by
                // target and method, so each line undoes the matching line in AttachEvents.
                _DisplayedItem.OnNameChanged -= new ItemCommonPropertiesEventHandler( this.WhenNameChanged );
                _DisplayedItem.OnCommentChanged -= new ItemCommonPropertiesEventHandler( this.WhenCommentChanged );
                _DisplayedItem.OnSignatureChanged -= new ItemCommonPropertiesEventHandler( this.WhenSignatureChanged );
                _DisplayedItem.OnOriginChanged -= new ItemCommonPropertiesEventHandler( this.WhenOriginChanged );

                _DisplayedItem.OnAccessModeChanged -= new DataTypeEventHandler( this.WhenAccessChanged );
                _DisplayedItem.OnExternDataSizeChanged -= new DataTypeEventHandler( this.WhenExternDataSizeChanged );
                _DisplayedItem.OnBitsDefinitionChanged -= new DataTypeEventHandler( this.WhenBitsDefinitionChanged );
                _DisplayedItem.OnBaseTypeChanged -= new DataTypeEventHandler( this.WhenBaseTypeChanged );
                _DisplayedItem.OnSizeChanged -= new DataTypeEventHandler( this.WhenSizeChanged );

                // Drops the sub-editors' references to the old item's comment, bits definition and
                // extension, so they stop showing or editing that item's objects.
                UIComment.Comment = null;
                UIStringLengthOrBitsDefinition.BitsDefinition = null;
                UIDataStateExtensionDisplay.DataStateExtension = null;
            }
        }

        protected override void AttachToUI()
        {
            // Wires control-to-item edits; the item-to-control direction is in AttachEvents. No
            // handler is added here for UIID.
            this.UIName.OnValueChanged += new EventHandler( this.UIName_OnValueChanged );
            this.UIName.OnEditCancelled += new EventHandler( this.UIName_OnEditCancelled );
            this.UIAccess.OnAccessModeChanged += new EventHandler( this.UIAccess_OnAccessModeChanged );
            this.UISignature.OnValueChanged += new EventHandler( this.UISignature_OnValueChanged );
            this.UISignature.OnEditCancelled += new EventHandler( this.UISignature_OnEditCancelled );
            this.UIOrigin.OnOriginModified += new EventHandler( this.UIOrigin_OnOriginModified );
            this.UIBaseOfType.OnDataTypeKindChanged += new EventHandler( this.UIBaseOnTypeDataTypeKindChanged );
            this.UIExternDataSize.OnValueChanged += new EventHandler( this.UIExternDataSize_OnValueChanged );
            this.UIExternDataSize.OnEditCancelled += new EventHandler( this.UIExternDataSize_OnEditCancelled );
        }

        private void UIName_OnValueChanged( Object sender, EventArgs e )
        {
            // A name that fails the IEC 61131 check is not stored; the box is set back to the
            // item's current name after the message.
            if ( Utility.Utilities.IsItemNameIECCompatible( UIName.Text ) )
            {
                _DisplayedItem.Name = UIName.Text;
            }
            else
            {
                MessageBox.Show( this.TopLevelControl , "Name is not IEC61131 compliant !", "Error" , MessageBoxButtons.OK );
                //Setting the OLD Value
                UIName.Text = _DisplayedItem.Name;
            }
        }

        /// <summary>
        /// Réception de la notification d'annulation de l'édition
        /// </summary>
        /// <param name="sender">Objet envoyant l'evenement</param>
        /// <param name="e">Paramètres de l'evenement</param>
        private void UIName_OnEditCancelled( Object sender, EventArgs e )
        {
            // Cancelling an edit just re-reads the item's name into the box, discarding the typed
            // text.
            this.WhenNameChanged( null );
        }

        /// <summary>
        /// Réception de la notification de changement de droits d'acccès
        /// </summary>
        /// <param name="sender">Objet envoyant l'evenement</param>
        /// <param name="e">Paramètres de l'evenement</param>
        private void UIAccess_OnAccessModeChanged( Object sender, EventArgs e )
        {
            // The item is updated from the selector; the displayed access text is set by
            // WhenAccessChanged, not here.
            _DisplayedItem.Access = UIAccess.AccessMode;
        }

        private void UISignature_OnValueChanged( Object sender, EventArgs e )
        {
            _DisplayedItem.Signature = UISignature.Text;
        }

        /// <summary>
        /// Réception de la notification d'annulation
        /// </summary>
        /// <param name="sender">Objet envoyant l'evenement</param>
        /// <param name="e">Paramètres de l'evenement</param>
        private void UISignature_OnEditCancelled( Object sender, EventArgs e )
        {
            this.WhenSignatureChanged( null );
        }

        /// <summary>
        /// Réception de la notification de changement d'origine
        /// </summary>
        /// <param name="sender">Objet envoyant l'evenement</param>
        /// <param name="e">Paramètres de l'evenement</param>
        private void UIOrigin_OnOriginModified( Object sender, EventArgs e )
        {
            _DisplayedItem.Origin = UIOrigin.Origin;
        }

        /// <summary>
        /// Modification du type de données
        /// </summary>
        /// <param name="sender">Objet envoyant l'evenement</param>
        /// <param name="e">Paramètres de l'evenement</param>
        private void UIBaseOnTypeDataTypeKindChanged( Object sender, EventArgs e )
        {
            // Any exception from the item's BaseOfType setter is shown in a message box instead of
            // leaving the event handler.
            try
            {
                _DisplayedItem.BaseOfType = UIBaseOfType.Kind;
            }
            catch ( Exception ex )
            {
                MessageBox.Show( this.TopLevelControl, "Can't select this data type :" + ex.Message, "Error", MessageBoxButtons.OK );
            }
        }

        private void UIExternDataSize_OnValueChanged( Object sender, EventArgs e )
        {
            int length;
            // Example: "12" parses and is stored; "-3" parses but is refused as negative; "abc"
            // fails to parse. Zero passes. In both refusal cases the item keeps its old value.
            if ( Int32.TryParse( UIExternDataSize.Text , out length ) )
            {
                if ( length < 0 )
                {
                    MessageBox.Show( "External Data Size must be a Positive" );
                }
                else
                {
                    _DisplayedItem.ExternDataSize = length;
                }
            }
            else
            {
                MessageBox.Show( "External Data Size must be a Int" );
            }
        }

        private void UIExternDataSize_OnEditCancelled( Object sender, EventArgs e )
        {
            // Restores the box from the item's stored size after a cancelled edit.
            this.WhenExternDataSizeChanged( null );
        }

        #region ### Level 1 : Management des des evenements sur modif d'une donnée sécificue

        /// <summary>
        /// un Parameters à changé => rafraichir la zone de saisie
        /// </summary>
        /// <param name="TheItem">Paramètres modifié</param>
        private void WhenIDChanged( IItemCommonProperties TheItem )
        {
            this.UIID.Text = _DisplayedItem.ID;
        }

        /// <summary>
        /// un Parameters à changé => rafraichir la zone de saisie
        /// </summary>
        /// <param name="TheItem">Paramètres modifié</param>
        private void WhenNameChanged( IItemCommonProperties TheItem )
        {
            this.UIName.Text = this._DisplayedItem.Name;
        }

        /// <summary>
        /// un Parameters à changé => rafraichir la zone de saisie
        /// </summary>
        /// <param name="TheItem">Paramètres modifié</param>
        private void WhenCommentChanged( IItemCommonProperties TheItem )
        {
            UIComment.UpdateValue();
        }

        /// <summary>
        /// la Sgnature du paramètres à changé => mettre à jour la zone de texte
        /// </summary>
        private void WhenSignatureChanged( IItemCommonProperties TheDataType )
        {
            // A null signature shows as an empty box.
            if ( _DisplayedItem.Signature != null )
            {
                UISignature.Text = _DisplayedItem.Signature.ToString();
            }
            else
            {
                UISignature.Text = "";
            }
        }

        /// <summary>
        /// Origine du paramètres à changé => mettre à jour l'IHM
        /// </summary>
        private void WhenOriginChanged( IItemCommonProperties TheDataType )
        {
            UIOrigin.Origin = _DisplayedItem.Origin;
        }
        #endregion

        #region ### Level 1 : Spécifique
        private void WhenExternDataSizeChanged( IItemCommonProperties TheItem )
        {
            this.UIExternDataSize.Text = this._DisplayedItem.ExternDataSize.ToString();
        }

        private void WhenBitsDefinitionChanged( IItemCommonProperties TheItem )
        {
            UIStringLengthOrBitsDefinition.BitsDefinition = _DisplayedItem.BitsDefinition;
        }

        private void WhenBaseTypeChanged( IItemCommonProperties TheItem )
        {
            // The kind is pushed to the editor before its Visible and DisplayMode are read, since
            // the editor works those out from the kind.
            UIBaseOfType.Kind = _DisplayedItem.BaseOfType;
            UIStringLengthOrBitsDefinition.DataTypeKind = _DisplayedItem.BaseOfType;
            // The label follows the editor's visibility so it never stands alone.
            UIStringLengthLabel.Visible = UIStringLengthOrBitsDefinition.Visible;
            // StringLength shows "Length:", BitsDefinition shows "Bits:", any other mode leaves
            // the label empty.
            switch ( UIStringLengthOrBitsDefinition.DisplayMode )
            {
                case BitDefinitionOrLengthEditor.DisplayModeType.StringLength:
                    UIStringLengthLabel.Text = "Length:";
                    break;
                case BitDefinitionOrLengthEditor.DisplayModeType.BitsDefinition:
                    UIStringLengthLabel.Text = "Bits:";
                    break;
                default:
                    UIStringLengthLabel.Text = "";
                    break;
            }
        }

        private void WhenSizeChanged( IItemCommonProperties TheItem )
        {
            UISize.Text = _DisplayedItem.Size.ToString();
        }

        private void WhenAccessChanged( DataTypeListItem TheItem )
        {
            String accessText;
            // Each of the four known modes gets its own text; any other value of the enum shows
            // "Not Specified".
            switch ( _DisplayedItem.Access )
            {
                case AccessMode.NoAccess:
                    {
                        accessText = "No Access";
                        break;
                    }
                case AccessMode.ReadOnly:
                    {
                        accessText = "Read Only";
                        break;
                    }
                case AccessMode.ReadWrite:
                    {
                        accessText = "Read Write";
                        break;
                    }
                case AccessMode.WriteOnly:
                    {
                        accessText = "Write Only";
                        break;
                    }
                default:
                    {
                        accessText = "Not Specified";
                        break;
                    }
            }
            UIAccess.Text = accessText;
        }
        #endregion
        #endregion
    }
}
