namespace JaldeMex.SymbolSharing
{
    public delegate void FieldOrderEventHandler(Field TheField, uint PreviousOrder);

    public partial class Field
    {
        private MultiLanguageString _Unit;

        /// <summary>Raised after the field moved in its list, with the order it had before.</summary>
        public event FieldOrderEventHandler OnFieldOrderChanged;
        public event FieldEventHandler OnRangeDefinitionChanged;
        public event FieldEventHandler OnUnitChanged;

        /// <summary>The unit of the field's value; null when it has none.</summary>
        public MultiLanguageString Unit
        {
            get { return _Unit; }
            set { if (_Unit != value) { _Unit = value; SetModified(); RaiseField(OnUnitChanged); } }
        }
    }
}
