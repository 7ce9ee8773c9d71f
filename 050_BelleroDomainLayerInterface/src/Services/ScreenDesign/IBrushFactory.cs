using Bellero.SharedInterfaces.Interfaces;
using System.Windows.Media;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// interface - Defines members for brush factory
    /// </summary>
    public interface IBrushFactory
    {
        /// <summary>
        /// creates StrokeBrush 
        /// </summary>
        /// <param name="brushType">brush type</param>
        /// <param name="value">collection value</param>
        /// <param name="useColorId">colorId or not</param>
        /// <returns>SolidColorBrush or LinearGradientBrush</returns>
        Brush CreateBrush(int brushType, IPropertyCollectionValue value, bool useColorId);

        /// <summary>
        /// Returns the dash style
        /// </summary>
        /// <param name="brushType">brush type</param>
        /// <param name="value">collection value</param>
        /// <returns>dash style</returns>
        DashStyle GetBackPattern(int brushType, IPropertyCollectionValue value);

        /// <summary>
        /// Returns the dash style
        /// </summary>
        /// <param name="brushType">brush type</param>
        /// <param name="value">collection value</param>
        /// <returns>dash style</returns>
        DashStyle GetPattern(int brushType, IPropertyCollectionValue value);
    }
}
