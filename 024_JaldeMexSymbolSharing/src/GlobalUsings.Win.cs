// The handler of an item's change events is named ItemCommonPropertiesEventHandler, as the symbol
// screens name it; the engine's code names the same type ItemChangedEventHandler.
global using ItemChangedEventHandler = JaldeMex.SymbolSharing.ItemCommonPropertiesEventHandler;
