namespace SymbolsDisplay {

  using System;
  using JaldeMex.SymbolSharing;

  // Represent the Enum values of a EnumerationDataType

  public class EnumerationDataTypeList : JaldeMex.SEListBox {
    /// <summary>
    /// Holds the enumeration whose values are listed; while it is non-null, WhenEnumarationChanged
    /// is subscribed to its OnEnumerationChanged event.
    /// </summary>
    private EnumerationDataType _EnumerationDataType;

    #region List management

    public EnumerationDataTypeList() {
    }

    protected override void Dispose(bool disposing) {
      // Unsubscribing keeps the enumeration's event from holding and calling this disposed list.
      if (_EnumerationDataType != null) {
        // Detach from the current EnumerationDataType before disposing !!!
        DetachFromList();
        _EnumerationDataType = null;
      }
      base.Dispose(disposing);
    }
    #endregion //List management

    public EnumerationDataType EnumerationDataType {
      get { return _EnumerationDataType; }
      set {
        // Assigning the same enumeration again does nothing, so the handler is never subscribed
        // twice.
        if (_EnumerationDataType != value) {
          // Remove from current object
          if (_EnumerationDataType != null) {
            DetachFromList();
          }
          // Detaching must use the old enumeration, so the field is replaced only after
          // DetachFromList.
          _EnumerationDataType = value;
          // Add to new object
          if (_EnumerationDataType != null) {
            AttachTolist();
            // Items of the previous enumeration are cleared before the new values are listed.
            Items.Clear();
            BuildList();
          } else {
            // Delete all
            Items.Clear();
          }
        }
      }
    }

    private void AttachTolist() {
      _EnumerationDataType.OnEnumerationChanged += WhenEnumarationChanged;
    }
    private void DetachFromList() {
      _EnumerationDataType.OnEnumerationChanged -= WhenEnumarationChanged;
    }
    private void WhenEnumarationChanged(DataTypeBase TheDataType) {
      // Fill List
      Items.Clear();
      BuildList();
    }
    private void BuildList() {
      // Fill List
      SuspendLayout();
      foreach (ValueOfEnumerationDataType aValue in _EnumerationDataType.Values) {
        ListElement aListElement = new(aValue);
        _ = Items.Add(aListElement);
      }
      ResumeLayout();
    }
  }

  class ListElement {
    public ListElement(ValueOfEnumerationDataType TheValue) {
      Value = TheValue;
    }

    /// <summary>
    /// Shows "name:value", for example a value named Open with value 3 shows as "Open:3".
    /// </summary>
    public override string ToString() {
      // Use to show in List
      return Value.Name.ToString() + ":" + Value.Value.ToString();
    }

    public ValueOfEnumerationDataType Value { get; set; }
  }
}
