namespace Bellero.Modules.ScreenDesign
{
    /// <summary>A part of the screen-design module that hears the messages the others send through <see cref="ScreenDesignConcreteMediator"/>.</summary>
    internal interface IScreenDesignMediatorComponent
    {
        void ScreenDesignMessageFromMediator(object message);
    }
}
