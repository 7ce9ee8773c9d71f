// The symbol screens name the model's event handler types by the roles they play; these are the
// same types as the model's own.
global using SymbolsListItemEventHandler = JaldeMex.SymbolSharing.ItemCommonPropertiesEventHandler;
global using DataTypesListEventHandler = JaldeMex.SymbolSharing.ItemList<JaldeMex.SymbolSharing.DataTypeListItem, JaldeMex.SymbolSharing.DataTypeList>.ListElementEventHandler;
