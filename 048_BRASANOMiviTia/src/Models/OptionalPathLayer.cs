/*
 * Empty DrawingVisual whose only addition is the IIgnoreHitTest marker interface.
 */
using System.Windows.Media;

namespace BRASANO.MiviTia.Models
{
    public class OptionalPathLayer : DrawingVisual, Interfaces.Internal.IIgnoreHitTest
    {
    }
}
