/*
 * User input kinds; only Enter, with value 0.
 */
namespace Bellero.DomainLayer.Interface
{
    public enum UserInputTypes : int
    {
        Enter
    }
}
