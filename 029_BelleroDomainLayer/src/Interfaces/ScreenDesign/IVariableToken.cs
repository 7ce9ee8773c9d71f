/*
 * Narrows an object-selecting token to one named property of that object.
 */
namespace Bellero.DomainLayer.Interfaces.ScreenDesign
{
    internal interface IVariableToken : ISelectObjectToken
    {
        string Property { get; }
    }
}
