/*
 * FontNameChanged wraps FontNameChangedArgs, which extends the name-changed args with a new value
 * string.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class FontNameChanged : EventSubscriber<FontNameChangedArgs>
    {
        public FontNameChanged(FontNameChangedArgs e) : base(e)
        {
        }
    }

    public class FontNameChangedArgs : PropertyObjectNameChangedArgs
    {
        /// <summary>
        /// Public field; the old name and the source come from the base class.
        /// </summary>
        public string newValue;

        public FontNameChangedArgs(SharedInterfaces.Interfaces.IPropertyObject source, string oldName, string newValue) : base(source, oldName)
        {
            this.newValue = newValue;
        }
    }
}
