namespace Bellero.Infrastructure.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.Infrastructure.Constants;
    using Bellero.SharedInterfaces.Interfaces;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// A common way to update a property
    /// </summary>
    public class CommonUpdatePropertyCommand : ExtendedUndoableCommand
    {
        private object newValue;
        private object oldValue;
        private string propertyName;
        private IPropertyObject propertyObj;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonUpdatePropertyCommand"/> class.
        /// </summary>
        /// <param name="obj">Target Navigation folder model.</param>
        /// <param name="target">The target.</param>
        /// <param name="targetName">The target name.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="manager">The manager that selects the changed object again after an undo or redo; null for none.</param>
        public CommonUpdatePropertyCommand(IPropertyObject obj, IProperty target, string targetName, object oldValue, object newValue, IScreenFocusManager manager = null)
            : base(manager)
        {
            // Overwritten two lines below, so propertyName ends up as targetName, which may itself
            // be null or empty.
            this.propertyName = string.Empty;
            this.propertyObj = obj;
            this.propertyName = targetName;
            this.oldValue = oldValue;
            this.newValue = newValue;

            // Falls back to the built-in format when the localized resource is missing. With a
            // null property object the first placeholder is empty, for example "Change Value
            // [Width]".
            this.Description = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", this.propertyObj?.Name, targetName);
        }

        /// <summary>
        /// Gets the property object.
        /// </summary>
        /// <value>
        /// The property object.
        /// </value>
        public IPropertyObject PropertyObject => this.propertyObj;

        /// <summary>
        /// Updates the property object.
        /// </summary>
        /// <param name="propObject">The prop object.</param>
        public override void UpdatePropertyObject(object propObject)
        {
            // Only screens and screen folders are rebound; for any other property object the held
            // reference is kept.
            if (this.PropertyObject is IScreen || this.PropertyObject is IScreenFolderModel)
            {
                if (propObject is IPropertyObject propertyObject)
                {
                    // The replacement is matched by Name only, so a reloaded object with the same
                    // name takes over this command.
                    if (propertyObject.Name.Equals(this.PropertyObject.Name))
                    {
                        this.propertyObj = propertyObject;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the select targets.
        /// </summary>
        /// <param name="undo">if set to <c>true</c> [undo].</param>
        /// <returns>Returns Selection objects</returns>
        public override IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
        {
            // Returns null rather than an empty list when there is nothing to select, including
            // after a rejected undo or redo.
            if (this.propertyObj == null || !this.CanAddToRedoStack)
            {
                return null;
            }

            return new List<IPropertyObject>() { this.propertyObj };
        }

        /// <summary>
        /// Determines whether the specified command is equals.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <returns>
        ///   <c>true</c> if the specified command is equals; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsEquals(BRASANO.MiviTia.Interfaces.Internal.UndoableCommand cmd)
        {
            if (cmd is CommonUpdatePropertyCommand command)
            {
                // Two commands are equal when they target the same object and the same property
                // name; the values are not compared.
                return object.Equals(this.propertyObj, command.propertyObj) && this.propertyName == command.propertyName;
            }

            return false;
        }

        /// <summary>
        /// Merges with.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <returns>Returns true if merged, otherwise false</returns>
        public override bool MergeWith(BRASANO.MiviTia.Interfaces.Internal.UndoableCommand cmd)
        {
            if (cmd is CommonUpdatePropertyCommand cInst)
            {
                // Only the new value is taken, so the merged command still undoes to this
                // command's original old value. Any command of this type is accepted, so callers
                // are expected to check IsEquals first.
                this.newValue = cInst.newValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handle the Redo logic.
        /// </summary>
        protected override void ConcreteRedo()
        {
            // The target is looked up with the value the property holds before redo, which matters
            // when the property is an ID.
            var target = this.GetTargetObject(this.oldValue);

            if (!this.IsValidUndoRedoOperation(target))
            {
                // A rejected target stops this command from being pushed to the redo stack and
                // leaves the property unchanged.
                this.CanAddToRedoStack = false;
                return;
            }

            this.UpdateProperty(target, this.propertyName, this.newValue, true);
        }

        /// <summary>
        /// Handle the Undo logic.
        /// </summary>
        protected override void ConcreteUndo()
        {
            // Mirror of redo: the lookup uses the value the property currently holds, which is the
            // new value.
            var target = this.GetTargetObject(this.newValue);

            if (!this.IsValidUndoRedoOperation(target))
            {
                this.CanAddToRedoStack = false;
                return;
            }

            this.UpdateProperty(target, this.propertyName, this.oldValue, true);
        }

        /// <summary>
        /// Gets the target object to update.
        /// </summary>
        /// <param name="value">The value of this instance</param>
        /// <returns>Returns IPropertyObject</returns>
        protected IPropertyObject GetTargetObject(object value)
        {
            if (this.propertyObj is IScreen)
            {
                return this.GetScreenObject(value);
            }

            return this.GetFolderObject(value);
        }

        /// <summary>
        /// Gets the Folder object.
        /// </summary>
        /// <param name="value">The value of this instance.</param>
        /// <returns>Returns IPropertyObject</returns>
        private IPropertyObject GetFolderObject(object value)
        {
            if (this.propertyObj is IScreenFolderModel folder)
            {
                // For "ScreenID" the folder is looked up by the value being replaced, since its Id
                // is the property being changed; otherwise the current Id is used.
                var target = folder.GetLoadedFolder(this.propertyName == "ScreenID" ? value : folder.Id);
                if (target != null)
                {
                    return target;
                }
            }

            // Falls back to the held object when no loaded instance is found.
            return this.propertyObj;
        }

        /// <summary>
        /// Gets the screen object.
        /// </summary>
        /// <param name="value">The value of this instance.</param>
        /// <returns>Returns IPropertyObject</returns>
        private IPropertyObject GetScreenObject(object value)
        {
            if (this.propertyObj is IScreen screen)
            {
                // For ID properties the loaded screen is found by the ID value being replaced; any
                // other property uses the screen's own Id.
                if (this.propertyName == "ScreenID" || this.propertyName == "ContentID")
                {
                    var target = screen.GetLoadedScreen(value);
                    if (target != null)
                    {
                        // Rebinds the command to the loaded instance, so later undo and redo steps
                        // act on it.
                        this.propertyObj = target;
                        return target;
                    }
                }
                else
                {
                    var target = screen.GetLoadedScreen(screen.Id);
                    if (target != null)
                    {
                        this.propertyObj = target;
                        return target;
                    }
                }
            }

            return this.propertyObj;
        }

        /// <summary>
        /// Determines whether valid undo redo operation.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>
        /// <c>true</c> if [is valid undo redo operation] [the specified target]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsValidUndoRedoOperation(IPropertyObject target)
        {
            // Root-level system objects, with no parent and IsSystem set, are never changed by
            // undo or redo.
            if (target is ISystemProperties sysObj && target.Parent == null && sysObj.IsSystem)
            {
                return false;
            }

            return true;
        }
    }
}
