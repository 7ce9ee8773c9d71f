/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace Bellero.Modules.ScreenDesign.Services
{
    public class PositionS
    {
        public PositionS()
        {
        }
    }
}
