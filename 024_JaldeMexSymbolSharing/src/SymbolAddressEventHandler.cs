/*
 * Defines the callback shape for handlers that receive a SymbolAddress.
 */
using System.Xml.Serialization;

namespace JaldeMex.SymbolSharing
{
    public delegate void SymbolAddressEventHandler(SymbolAddress TheAddress);
}
