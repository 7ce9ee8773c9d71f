namespace Bellero.DomainLayer.Interface.Services
{
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>Represents a contract that groups the model factories.</summary>
    public interface IFactoryAggregator
    {
        /// <summary>Gets the brush factory.</summary>
        IBrushFactory BrushFactory { get; }

        /// <summary>Gets the graphic object model factory.</summary>
        IGraphicObjectModelFactory GraphicObjectModelFactory { get; }

        /// <summary>Gets the property factory.</summary>
        IPropertyFactory PropertyFactory { get; }
    }
}
