/*
 * Editor context for the password property that records whether any inspected User has a hashed
 * password. PasswordPropertyEditorItem reads this flag to show a placeholder instead of the value.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Bellero.Core.PropertyInspector;
using Domain.Core.PropertySystem;
using Domain.Core.UserManagement;

namespace Bellero.Modules.UserManagement
{
    internal class PasswordPropertyEditorItemContext : PropertyEditorItemContext
    {
        public bool HasHashedPassword { get; private set; }

        public PasswordPropertyEditorItemContext(string name, string fullName, string type, IList<PropertyObject> propertyObjects, PropertyDefinition primaryPropertyDefinition) : base(name, fullName, type, propertyObjects, primaryPropertyDefinition)
        {
        }
        protected override bool CheckAndPrepareForObjectOverride(PropertyObject propertyObject, PropertyEditorContext editorContext, bool primaryObject)
        {
            // The flag latches. Once a User reports a hashed password, later objects are not
            // checked, so users without, with, then without a hash leave it true.
            if (propertyObject is User userObject && !HasHashedPassword)
            {
                HasHashedPassword = userObject.HasHashedPassword;
            }
            return base.CheckAndPrepareForObjectOverride(propertyObject, editorContext, primaryObject);
        }
    }
}
