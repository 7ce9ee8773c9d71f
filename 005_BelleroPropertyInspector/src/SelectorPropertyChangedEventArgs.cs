/*
 * Carries a selector change to its handlers: the property object, the property and an optional
 * display text. All three are set once in the constructor and exposed only through getters, so
 * handlers cannot alter them.
 */
using System;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector
{
    public class SelectorPropertyChangedEventArgs : EventArgs
    {
        private string _displayText;
        private IProperty _selectorProperty;
        private IPropertyObject _selectorPropertyObject;

        /// <summary>
        /// displayText defaults to null, so DisplayText is null whenever the raiser omits it and
        /// handlers must allow for that.
        /// </summary>
        public SelectorPropertyChangedEventArgs(IPropertyObject propertyObject, IProperty property, string displayText = null)
        {
            _selectorPropertyObject = propertyObject;
            _selectorProperty = property;
            _displayText = displayText;
        }

        public string DisplayText
        {
            get
            {
                return _displayText;
            }
        }

        public IPropertyObject SelectedPropertyObject
        {
            get
            {
                return _selectorPropertyObject;
            }
        }

        public IProperty SelectorProperty
        {
            get
            {
                return _selectorProperty;
            }
        }
    }
}
