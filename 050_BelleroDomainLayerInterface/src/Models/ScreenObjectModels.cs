namespace Bellero.DomainLayer.Interface.Models
{
    // The models of the screen objects whose editors (Services.ScreenDesign.IBitmap, IGauge, ...)
    // extend IEditor<T> with them.

    /// <summary>
    /// The model of a bitmap (IBitmap).
    /// </summary>
    public class BitmapModel
    {
    }

    /// <summary>
    /// The model of a change screen (IChangeScreen).
    /// </summary>
    public class ChangeScreenModel
    {
    }

    /// <summary>
    /// The model of a gauge (IGauge).
    /// </summary>
    public class GaugeModel
    {
    }

    /// <summary>
    /// The model of a menu gallery (IMenuGallery).
    /// </summary>
    public class MenuGalleryModel
    {
    }

    /// <summary>
    /// The model of the menu gallery buttons (IMenuGalleryButtons).
    /// </summary>
    public class MenuGalleryButtonsModel
    {
    }

    /// <summary>
    /// The model of a moving block (IMovingBlock).
    /// </summary>
    public class MovingBlockModel
    {
    }

    /// <summary>
    /// The model of a numeric pad (INumericPad).
    /// </summary>
    public class NumericPadModel
    {
    }

    /// <summary>
    /// The model of a one-line freehand (IOneLineFreehand).
    /// </summary>
    public class OneLineFreehandModel
    {
    }

    /// <summary>
    /// The model of a slide frame (ISlideFrame).
    /// </summary>
    public class SlideFrameModel
    {
    }

    /// <summary>
    /// The model of a trend graph (ITrendGraph).
    /// </summary>
    public class TrendGraphModel
    {
    }

    /// <summary>
    /// The model of a virtual display (IVirtualDisplay).
    /// </summary>
    public class VirtualDisplayModel
    {
    }
}
