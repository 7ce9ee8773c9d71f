/*
 * Declares the messages about screen design items: description updates, id and name changes,
 * deletion, additions and generic data changes. ScreenNameChanged wraps a
 * PropertyObjectNameChangedArgs payload through EventSubscriber<T>. The others implement
 * IEventSubscribeBase directly and hold their values in properties or public fields.
 * ScreensFolderItemsChangedEvent holds no values at all.
 */
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ScreenDescriptionUpdate : IEventSubscribeBase
    {
        /// <summary>
        /// Has a public setter and no constructor, so the screen model is assigned with an object
        /// initializer and stays null otherwise.
        /// </summary>
        public IScreenModel ScreenModel { get; set; }
    }

    /// <summary>
    /// Event raised when screen design item's id changes
    /// </summary>
    public class ScreenIdChanged : IEventSubscribeBase
    {
        #region Fields

        /// <summary>
        /// Public, non-readonly fields: the constructor sets them, but they stay writable
        /// afterwards.
        /// </summary>
        public int NewId;

        public int OldId;

        public string Type;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// The arguments come in this order: old id first, then new id, then a string type.
        /// </summary>
        public ScreenIdChanged(int oldId, int newId, string type)
        {
            this.OldId = oldId;
            this.NewId = newId;
            this.Type = type;
        }

        #endregion // Constructors

    }

    public class ScreenNameChanged : EventSubscriber<PropertyObjectNameChangedArgs>
    {
        public ScreenNameChanged(PropertyObjectNameChangedArgs e)
            : base(e)
        {
        }
    }

    /// <summary>
    /// Event raised when a Screen Image is deleted
    /// </summary>
    public class ScreenOnDeletedArgs : IEventSubscribeBase
    {
        #region Constructors

        public ScreenOnDeletedArgs(IPropertyObject item)
        {
            Source = item;
        }

        #endregion // Constructors

        #region Properties

        public IPropertyObject Source { get; }

        #endregion // Properties

    }

    public class ScreenServiceDataChangedArgs : IEventSubscribeBase
    {
        #region Properties

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Identifier { get; private set; }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>
        /// The name of the property.
        /// </value>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Gets the screen id.
        /// </summary>
        /// <value>
        /// The screen id.
        /// </value>
        public int ScreenId { get; private set; }

        #endregion // Properties

        #region Constructors

        public ScreenServiceDataChangedArgs(int id, string identifier, string propertyName)
        {
            this.ScreenId = id;
            this.Identifier = identifier;
            this.PropertyName = propertyName;
        }

        /// <summary>
        /// The parameterless constructor leaves ScreenId at 0 and Identifier and PropertyName null.
        /// Because the setters are private, outside code cannot fill them in later.
        /// </summary>
        public ScreenServiceDataChangedArgs()
        {

        }

        #endregion // Constructors

    }

    public class ScreenServiceObjectAddedArgs : IEventSubscribeBase
    {
        #region Properties

        public IPropertyObject Source { get; }

        #endregion // Properties

        #region Constructors

        public ScreenServiceObjectAddedArgs(IPropertyObject source)
        {
            this.Source = source;
        }

        #endregion // Constructors

    }

    public class ScreenServiceObjectDeletedArgs : IEventSubscribeBase
    {
        #region Properties

        public string OldName { get; }

        public string PanelType { get; }

        public int ScreenId { get; }

        public IPropertyObject Source { get; }

        #endregion // Properties

        #region Constructors

        /// <summary>
        /// The id parameter becomes ScreenId and type becomes PanelType. The other two map by name.
        /// </summary>
        public ScreenServiceObjectDeletedArgs(int id, string oldName, string type, IPropertyObject item)
        {
            ScreenId = id;
            OldName = oldName;
            PanelType = type;
            Source = item;
        }

        #endregion // Constructors

    }

    /// <summary>
    /// Has no members; the type alone is the signal.
    /// </summary>
    public class ScreensFolderItemsChangedEvent : IEventSubscribeBase
    {
    }

}
