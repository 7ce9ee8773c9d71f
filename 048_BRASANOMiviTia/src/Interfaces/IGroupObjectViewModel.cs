namespace BRASANO.MiviTia.Interfaces
{
    /// <summary>
    /// Group whose children are resized along with it. StartRescaling and EndRescaling bracket the
    /// resize.
    /// </summary>
    public interface IGroupObjectViewModel
    {
        /// <summary>
        /// Child개체 크기 Resizing가능 여부.
        /// </summary>
        bool Rescaling { get; }

        void EndRescaling();
        void Resize();
        void StartRescaling();
    }
}
