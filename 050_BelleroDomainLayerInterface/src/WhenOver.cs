/*
 * Two-way choice: Loop is 0 and Stop is 1.
 */
namespace Bellero.DomainLayer.Interface
{
     public enum WhenOver:int
    {
        Loop,
        Stop
    }
}
