/*
 * Static facade that passes brush and dash-pattern requests to the brush factory of the factory
 * aggregator from the domain service locator. Each call resolves the aggregator again. When no
 * aggregator or factory is available, every method returns null.
 */
using System.Windows.Media;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;


namespace Bellero.DomainLayer.Services.ScreenDesign
{
    public static class BrushFactoryHelper
    {
        /// <summary>
        /// Resolved on each access rather than cached, so it reflects the locator's current
        /// registration. It is null when Resolve yields null.
        /// </summary>
        private static IBrushFactory Factory
        {
            get
            {
                var fa = DomainServiceLocator.Default.Resolve<IFactoryAggregator>();
                if (null == fa)
                {
                    return null;
                }

                return fa.BrushFactory;
            }
        }

        public static Brush CreateBrush(int brushType, IPropertyCollectionValue value, bool useColorId)
        {
            // The null-conditional call returns null instead of throwing, so callers must handle a
            // null brush or pattern.
            return Factory?.CreateBrush(brushType, value, useColorId);
        }

        public static DashStyle GetBackPattern(int brushType, IPropertyCollectionValue value)
        {
            return Factory?.GetBackPattern(brushType, value);
        }

        public static DashStyle GetPattern(int brushType, IPropertyCollectionValue value)
        {
            return Factory?.GetPattern(brushType, value);
        }
    }
}
