/*
 * Internal contract returning the integer handle of a hit object at a point.
 */
using System.Windows;

namespace BRASANO.MiviTia.Interfaces.Internal
{
    interface IHandleHelper
    {
        int GetCurrentSelectedHandle(IGraphicObjectViewModel visualHitObject, Point currentPoint);
    }
}
