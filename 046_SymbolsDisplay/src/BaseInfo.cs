namespace SymbolsDisplay
  {
  using System;
  using System.Windows.Forms;

  using JaldeMex.SymbolSharing;

  /// <summary>
  /// This class is the base class for symbols informations
  /// </summary>
  public class BaseInfo : UserControl
    {
    /// <summary>
    /// The display language for informations
    /// </summary>
    protected string _TargetInfoDisplayLanguage = null;

    /// <summary>
    /// The constructor
    /// </summary>
    public BaseInfo()
      {
      // Double buffering limits flicker when derived panels redraw their information.
      DoubleBuffered = true;
      }

    /// <summary>
    /// If we are specifying a target language
    /// </summary>
    public BaseInfo(string WithTargetInfoDisplayLanguage)
      {
      _TargetInfoDisplayLanguage = WithTargetInfoDisplayLanguage;
      DoubleBuffered = true;
      }

    #region Properties
    /// The language for information display
    public string TargetInfoDisplayLanguage
      {
      get
        {
        return _TargetInfoDisplayLanguage;
        }
      set
        {
        // Changing the language relabels the UI first, then refreshes the displayed values.
        _TargetInfoDisplayLanguage = value;
        LocalizeUI();
        UpdateDisplay();
        }
      }

    #endregion

    #region  UI management methods

    /// Events attachant method
    protected virtual void AttachEvents()
      {
      }

    /// Events deattaching method
    protected virtual void DetachEvents()
      {
      }

    /// The UI initialization method
    protected virtual void InitializeUI()
      {
      }

    /// The UI information localization method
    protected virtual void LocalizeUI()
      {
      }

    /// The UI display update method
    protected virtual void UpdateDisplay()
      {
      }

    /// Method to attach the display to the windows form host
    protected virtual void AttachToUI()
      {
      }

    #endregion

    #region Events management methods
    /// <summary>
    /// Windows form load event management method
    /// </summary>
    protected override void OnLoad(EventArgs e)
      {
      // The hooks run in a fixed order on load: texts are localized, controls built, events
      // attached, values shown, then the display is attached to its host. Derived classes can rely
      // on this order.
      base.OnLoad(e);

      LocalizeUI();
      InitializeUI();
      AttachEvents();
      UpdateDisplay();
      AttachToUI();
      }

    #endregion
    }
  }
