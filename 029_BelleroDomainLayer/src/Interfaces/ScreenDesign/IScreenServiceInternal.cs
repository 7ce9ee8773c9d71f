/*
 * Joins the public screen service with event handling and adds an internal setter for the project
 * file path.
 */
namespace Bellero.DomainLayer.Interfaces.ScreenDesign
{
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;

    internal interface IScreenServiceInternal : IScreenService, IEventHandler
    {
        void SetProjectFilePath(string path);
    }
}
