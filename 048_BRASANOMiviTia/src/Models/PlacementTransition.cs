/*
 * Pairs an object with a snapshot of its location, taken when the transition is created. Dx and Dy
 * stay zero until a caller sets them.
 */
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Helpers;

namespace BRASANO.MiviTia.Models
{
    public class PlacementTransition
    {
        #region プロパティ

        public int Dx { get; set; }

        public int Dy { get; set; }

        public IGraphicObjectViewModel GraphicObject { get; private set; }

        public IObjectLocation PreLocation { get; private set; }

        #endregion

        #region コンストラクタ

        public PlacementTransition(IGraphicObjectViewModel obj)
        {
            GraphicObject = obj;
            PreLocation = GraphicObjectHelper.GetObjectLocation(GraphicObject);
        }

        #endregion
    }
}
