namespace Bellero.DomainLayer.Interface.Services.Resource
{
    /// <summary>
    /// Defines member related to Scrollbar extension
    /// </summary>
    /// <typeparam name="T">generic type</typeparam>
    public interface ISetResourceObject<T>
    {
        /// <summary>
        /// Sets the resource path whenever there is a change in path
        /// </summary>
        /// <param name="newValue">new value</param>
        /// <param name="oldValue">existin value</param>
        void SetResource(T newValue, T oldValue);
    }
}
