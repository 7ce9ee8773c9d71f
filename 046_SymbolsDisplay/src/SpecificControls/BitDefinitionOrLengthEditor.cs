/*
 * Shows one of two small editors inside a user control, chosen by DataTypeKind: a single text box
 * for a string length, or a start-bit and length pair bound to a BitsManagement object. Setting
 * DataTypeKind sets Visible and the private DisplayMode, whose setter removes the current editor
 * and builds the new one, so child controls exist only for the active mode. Edits flow back
 * through value-changed handlers. The length goes into _StringLength and raises
 * OnStringLengthChanged, while bit values are written straight into the BitsManagement instance
 * held by the control. BitsDefinition and StringLength are read only when an editor is built, so
 * they must be set before DataTypeKind.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.SpecificControls
{
  public class BitDefinitionOrLengthEditor : UserControl
  {
    #region Members

    private JaldeMex.SETextBox _StringLengthEditor;
    private JaldeMex.SELabel _StartBitLabel;
    private JaldeMex.SELabel _LengthLabel;
    private JaldeMex.SETextBox _StartBitEditor;
    private JaldeMex.SETextBox _LengthEditor;
    /// <summary>
    /// Copied into the length box only when that box is built; afterwards it is updated from the
    /// box's text.
    /// </summary>
    private Int32 _StringLength;
    /// <summary>
    /// The bit handlers assign StartBit and Length on this same object, so the caller that supplied
    /// it sees every accepted edit.
    /// </summary>
    private BitsManagement _BitsDefinition;
    private DataTypeKind _DataTypeKind;
    private Boolean _ReadOnly;
    private DisplayModeType _DisplayMode;
    private IContainer components;

    #endregion

    #region Constructor

    public BitDefinitionOrLengthEditor()
    {
      // InitializeComponent runs after this line and sets BorderStyle to FixedSingle, so the
      // control ends up with a single border.
      BorderStyle = BorderStyle.None;
      InitializeComponent();
      return;
    }

    #endregion

    #region Properties

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Boolean ReadOnly
    {
      get { return _ReadOnly; }
      set
      {
        if (_ReadOnly != value)
        {
          _ReadOnly = value;
          return;
        }
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Int32 StringLength
    {
      get { return _StringLength; }
      set
      {
        if (_StringLength != value)
        {
          _StringLength = value;
          return;
        }
      }
    }
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BitsManagement BitsDefinition
    {
      get { return _BitsDefinition; }
      set
      {
        if (_BitsDefinition != value)
        {
          _BitsDefinition = value;
          return;
        }
      }
    }
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DataTypeKind DataTypeKind
    {
      get { return _DataTypeKind; }
      set
      {
        if (_DataTypeKind != value)
        {
          _DataTypeKind = value;

          // BitField and ULINT get the bit editor, both string kinds get the length editor, and
          // every other kind hides the control. Switching between BitField and ULINT leaves
          // DisplayMode equal, so the existing editors are kept rather than rebuilt.
          switch (_DataTypeKind)
          {
            case DataTypeKind.BitField:
            case DataTypeKind.ULINT:
              {
                Visible = true;
                DisplayMode = DisplayModeType.BitsDefinition;
                break;
              }

            case DataTypeKind.String:
            case DataTypeKind.WideString:
              {
                Visible = true;
                DisplayMode = DisplayModeType.StringLength;
                break;
              }

            default:
              {
                Visible = false;
                DisplayMode = DisplayModeType.None;
                break;
              }
          }
        }
      }
    }

    public enum DisplayModeType
    {
      None,
      StringLength,
      BitsDefinition,
      /// <summary>
      /// NoDisplay is an alias with the same value 0 as None, which is also the starting value of
      /// _DisplayMode.
      /// </summary>
      NoDisplay = None,
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DisplayModeType DisplayMode
    {
      get { return _DisplayMode; }
      private set
      {
        if (_DisplayMode != value)
        {
          // The old mode's editor goes before the field changes, because each Delete method clears
          // all child controls and would otherwise also remove the newly built editor.
          switch (_DisplayMode)
          {
            case DisplayModeType.StringLength:
              {
                DeleteStringLenghtEditor();
                break;
              }

            case DisplayModeType.BitsDefinition:
              {
                DeleteBitsDefinitionEditor();
                break;
              }
          }

          _DisplayMode = value;

          switch (_DisplayMode)
          {
            case DisplayModeType.StringLength:
              {
                BuildStringLenghtEditor();
                break;
              }

            case DisplayModeType.BitsDefinition:
              {
                BuildBitsDefinitionEditor();
                break;
              }
          }
        }
      }
    }
    #endregion

    #region Events

    public event EventHandler OnStringLengthChanged;

    #endregion

    #region Events handling

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);

      // The start-bit box takes half the width less its label. For example, a 123-pixel control
      // with a 40-pixel label gives 123 / 2 - 40 = 61 - 40 = 21.
      if (_DisplayMode == DisplayModeType.BitsDefinition && _StartBitEditor != null)
      {
        _StartBitEditor.Width = Width / 2 - _StartBitLabel.Width;
      }
      return;
    }
    #endregion

    #region Methods

    private void BuildStringLenghtEditor()
    {
      SuspendLayout();

      _StringLengthEditor = new JaldeMex.SETextBox();
      _StringLengthEditor.Dock = DockStyle.Fill;
      _StringLengthEditor.Text = _StringLength.ToString();
      _StringLengthEditor.BorderStyle = BorderStyle.FixedSingle;
      _StringLengthEditor.OnValueChanged += StringLengthEditor_OnValueChanged;

      Controls.Add(_StringLengthEditor);

      ResumeLayout();
      return;
    }

    private void DeleteStringLenghtEditor()
    {
      SuspendLayout();

      // Non-null here, because string-length mode is entered only through BuildStringLenghtEditor,
      // which has no early exit.
      _StringLengthEditor.OnValueChanged -= StringLengthEditor_OnValueChanged;

      Controls.Clear();

      _StringLengthEditor.Dispose();
      _StringLengthEditor = null;

      ResumeLayout();
      return;
    }

    private void BuildBitsDefinitionEditor()
    {
      // With no bit definition nothing is built, and DeleteBitsDefinitionEditor then has
      // nothing to remove if the mode later changes away from BitsDefinition.
      if (_BitsDefinition == null)
      {
        return;
      }

      SuspendLayout();

      _StartBitLabel = new JaldeMex.SELabel();
      _StartBitLabel.Dock = DockStyle.Left;
      _StartBitLabel.AutoSize = true;
      _StartBitLabel.TextAlign = ContentAlignment.MiddleRight;
      _StartBitLabel.Text = "Start Bit";

      _StartBitEditor = new JaldeMex.SETextBox();
      _StartBitEditor.Width = Width / 2 - _StartBitLabel.Width;
      _StartBitEditor.BorderStyle = BorderStyle.FixedSingle;
      _StartBitEditor.Dock = DockStyle.Left;
      _StartBitEditor.Text = _BitsDefinition.StartBit.ToString();
      _StartBitEditor.OnValueChanged += StartBitEditor_OnValueChanged;

      _LengthLabel = new JaldeMex.SELabel();
      _LengthLabel.Dock = DockStyle.Left;
      _LengthLabel.AutoSize = true;
      _LengthLabel.TextAlign = ContentAlignment.MiddleRight;
      _LengthLabel.Text = "Length";

      _LengthEditor = new JaldeMex.SETextBox();
      _LengthEditor.Dock = DockStyle.Fill;
      _LengthEditor.BorderStyle = BorderStyle.FixedSingle;
      _LengthEditor.Text = _BitsDefinition.Length.ToString();
      _LengthEditor.OnValueChanged += LengthEditor_OnValueChanged;

      // Docked controls are laid out from the last added to the first, so the order left to right
      // is Start Bit label, start-bit box, Length label, and then the length box filling the rest.
      Controls.Add(_LengthEditor);
      Controls.Add(_LengthLabel);
      Controls.Add(_StartBitEditor);
      Controls.Add(_StartBitLabel);

      ResumeLayout();
      return;
    }

    private void DeleteBitsDefinitionEditor()
    {
      // Checks only the start-bit box because all four controls are created together or not at
      // all.
      if (_StartBitEditor == null)
      {
        return;
      }

      SuspendLayout();

      _StartBitEditor.OnValueChanged -= StartBitEditor_OnValueChanged;
      _LengthEditor.OnValueChanged -= LengthEditor_OnValueChanged;

      Controls.Clear();

      _StartBitEditor.Dispose();
      _StartBitEditor = null;

      _LengthEditor.Dispose();
      _LengthEditor = null;

      ResumeLayout();
      return;
    }
    #endregion

    #region Control events handling

    private void StringLengthEditor_OnValueChanged(Object sender, EventArgs e)
    {
      // A failed parse sets _StringLength to 0 through the out argument, and the box is then reset
      // to "0"; either way the change event is raised.
      if (!Int32.TryParse(_StringLengthEditor.Text, out _StringLength))
      {
        _StringLengthEditor.Text = _StringLength.ToString();
      }
      OnStringLengthChanged?.Invoke(this, null);
    }

    private void StartBitEditor_OnValueChanged(Object sender, EventArgs e)
    {
      if (_BitsDefinition != null)
      {
        // Negative numbers, values above 65535 or non-numeric text fail the parse and leave
        // StartBit unchanged; this handler does not reset the box.
        var isDone = UInt16.TryParse(_StartBitEditor.Text, out var startBit);

        if (isDone)
        {
            _BitsDefinition.StartBit = startBit;
        }
      }
      return;
    }

    private void LengthEditor_OnValueChanged(Object sender, EventArgs e)
    {
      if (_BitsDefinition != null)
      {
        // Same rule as the start bit: "16" sets Length to 16, while "70000" fails the parse and is
        // ignored.
        var isDone = UInt16.TryParse(_LengthEditor.Text, out var length);

        if (isDone)
        {
            _BitsDefinition.Length = length;
        }
      }
    }

    #endregion

    protected override void Dispose(Boolean disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      // The base call also disposes the child editors still in Controls.
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      SuspendLayout();
      // 
      // BitDefinitionEditor
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      BorderStyle = BorderStyle.FixedSingle;
      Name = "BitDefinitionEditor";
      Size = new Size(123, 25);
      ResumeLayout(false);
    }
  }
}
