/*
 * Read-only geometry snapshot: integer size, angle, margin and top-left, a Point rotation center,
 * and extra handle locations.
 */
using System.Collections.Generic;
using System.Windows;
using BRASANO.MiviTia.Models;

namespace BRASANO.MiviTia.Interfaces
{
    public interface IObjectLocation
    {
        IList<Handle> AdditionalLocations { get; }
        int Angle { get; }
        int Height { get; }
        Margin Margin { get; }
        Point RotateCenter { get; }
        TopLeft TopLeft { get; }
        int Width { get; }
    }
}
