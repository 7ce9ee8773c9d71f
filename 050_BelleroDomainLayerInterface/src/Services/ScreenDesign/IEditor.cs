namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// The common editor of a screen object; T is the model of the object it edits
    /// (IBitmap : IEditor&lt;BitmapModel&gt;, IGauge : IEditor&lt;GaugeModel&gt;, ...).
    /// </summary>
    public interface IEditor<T>
    {
    }
}
