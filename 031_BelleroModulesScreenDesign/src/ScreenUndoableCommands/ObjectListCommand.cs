/*
 * Undoes and redoes one property change made in the ObjectList by setting a named property, found
 * through reflection, to the new or old value.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.Infrastructure.Interfaces.Screens;

namespace Bellero.Modules.ScreenDesign.ScreenUndoableCommands
{
	/// <summary>
	/// This command deals with the undo and redo of changes made within the ObjectList.
	/// </summary>
	public class ObjectListCommand : UndoableCommand
	{
		public ObjectListCommand(IPropertyObjectWithState so, object newValue, object oldValue, string propertyName)
		{
			this.Description = "ObjectList";

			this._so = so;
			this._newValue = newValue;
			this._oldValue = oldValue;
			this._propertyName = propertyName;
		}

		protected override void ConcreteRedo()
		{
			// The property is looked up on the runtime type; if no property has that name, the
			// null-conditional skips the set without an error.
			_so.GetType().GetProperty(_propertyName)?.SetValue(_so, _newValue);
		}

		protected override void ConcreteUndo()
		{
			_so.GetType().GetProperty(_propertyName)?.SetValue(_so, _oldValue);
		}

		#region " Internals "

		private IPropertyObjectWithState _so;
		private object _newValue;
		private object _oldValue;
		private string _propertyName;

		#endregion
	}
}
