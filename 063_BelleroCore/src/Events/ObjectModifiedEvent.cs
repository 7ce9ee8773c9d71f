using Domain.Core.Common;

namespace Bellero.Core.Events
{
    /// <summary>Tells the application that objects of the project were modified, through its event manager.</summary>
    public static class ObjectModifiedEvent
    {
        /// <summary>Publishes <paramref name="args"/>, raised by <paramref name="sender"/>; nothing while no application context stands.</summary>
        public static void Publish(object sender, ObjectModifiedEventArgs args) =>
            (AppContextProvider.CurrentContext as ApplicationContext)?.EventManager.Publish(args);
    }
}
