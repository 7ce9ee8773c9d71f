/*
 * Bundles the graphic object model, property and brush factories into one IFactoryAggregator
 * object, so a consumer can take one dependency and reach all three factories through it.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services
{
    internal sealed class FactoryAggregator : IFactoryAggregator
    {
        /// <summary>
        /// Each argument is stored as given, without checks, and the private setters keep the three
        /// factories fixed once the object is built.
        /// </summary>
        public FactoryAggregator(IGraphicObjectModelFactory goModelFactory, IPropertyFactory propFactory, IBrushFactory brushFactory)
        {
            GraphicObjectModelFactory = goModelFactory;
            PropertyFactory = propFactory;
            BrushFactory = brushFactory;
        }

        public IBrushFactory BrushFactory { get; private set; }

        public IGraphicObjectModelFactory GraphicObjectModelFactory { get; private set; }

        public IPropertyFactory PropertyFactory { get; private set; }
    }
}
