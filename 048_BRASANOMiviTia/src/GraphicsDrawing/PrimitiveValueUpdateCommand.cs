/*
 * Records a change of one property's raw value of type T and writes either the old or the new
 * value into the property's value container on undo and redo. IsEquals recognises commands for the
 * same object and property. Those can be merged so that a series of edits becomes one step
 * spanning the first old value and the last new value.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;
    using BRASANO.MiviTia.Defines;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// Undoable command for "Primitive" typed PropertyValue changes.
    /// </summary>
    /// <typeparam name="T">value type of changed property.</typeparam>
    public class PrimitiveValueUpdateCommand<T> : UndoableCommand
    {
        private T _newValue;
        private T _oldValue;
        private IPropertyObject _propertyObj;
        private IProperty _target;

        /// <summary>
        /// Constructor of undoable command for "Primitive" typed PropirtyValue changes.
        /// </summary>
        /// <param name="obj">Object includes changed PropertyValue.</param>
        /// <param name="target">Changed PropertyValue.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        /// <param name="manager">Screen focus manager.</param>
        public PrimitiveValueUpdateCommand(IPropertyObject obj, IProperty target, T oldValue, T newValue, IScreenFocusManager manager)
            : base(manager)
        {
            _propertyObj = obj;
            _target = target;
            _oldValue = oldValue;
            _newValue = newValue;

            // The format comes from the localized UNDO_REDO_MSGFORMAT resource, falling back to
            // the English text when the lookup returns null. {0} is the object name and {1} the
            // property name.
            Description = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(LocalizationAssemblies.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", _propertyObj?.Name, _target?.Name);
        }

        /// <summary>
        /// Gets object includes changed PropertyValue.
        /// </summary>
        public IPropertyObject PropertyObject => _propertyObj;

        public override IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
        {
            // A missing object, or one of type Screen or Content, gives no selection targets, so
            // null is returned instead of a list.
            if (_propertyObj == null || _propertyObj.Type == "Screen" || _propertyObj.Type == "Content")
            {
                return null;
            }

            return new List<IPropertyObject>() { _propertyObj };
        }

        public override bool IsEquals(UndoableCommand cmd)
        {
            if (cmd is PrimitiveValueUpdateCommand<T> buf)
            {
                return object.Equals(_propertyObj, buf._propertyObj) && object.Equals(_target, buf._target);
            }

            return false;
        }

        public override bool MergeWith(UndoableCommand cmd)
        {
            if (cmd is PrimitiveValueUpdateCommand<T> buf)
            {
                // Only the new value is replaced, so undo still restores the value from before the
                // first edit. The type check is the only test here; UpdatePropertiesCommand calls
                // this only after IsEquals has matched.
                _newValue = buf._newValue;

                return true;
            }

            return false;
        }

        protected override void ConcreteRedo()
        {
            UpdateValue(_newValue);
        }

        protected override void ConcreteUndo()
        {
            UpdateValue(_oldValue);
        }

        private void UpdateValue(T value)
        {
            // If the property's value is not an IValueContainer, nothing is written and the call
            // has no effect.
            if (_target.Value is IValueContainer valueContainer)
            {
                valueContainer.Data = value;
            }
        }
    }
}
