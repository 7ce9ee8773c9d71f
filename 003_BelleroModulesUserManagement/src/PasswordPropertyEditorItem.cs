using Bellero.Core.PropertyInspector;
using Bellero.Shared;
using System.Linq;
using System.Security;
using Bellero.Shared.Extensions;
using Domain.Core.PropertySystem;
using Domain.Core.UserManagement;
using System.Collections.Concurrent;
using Domain.Core.Common;

namespace Bellero.Modules.UserManagement
{
    /// <summary>
    /// Defines a single value property editor item for Password
    /// </summary>
    internal class PasswordPropertyEditorItem : SingleValuePropertyEditorItem
    {
        /// <summary>
        /// Gets or sets the password value; a placeholder is returned when the password is hashed.
        /// </summary>
        public override object Value
        {
            // A hashed password cannot be shown, so "*" stands in for it whenever the context
            // reports a hashed password.
            get => (Context.Cast<PasswordPropertyEditorItemContext>().HasHashedPassword) ? "*" : base.Value;
            set
            {
                // Ignore null values or values equal to the current one
                if (value == null || IsPasswordEquals(value, base.Value))
                {
                    return;
                }

                base.Value = value;
            }
        }

        public PasswordPropertyEditorItem(PropertyEditorItemContext editorItemContext) : base(editorItemContext)
        {
        }

        /// <summary>
        /// SecureString and string values are compared as plain text, so either form can be
        /// compared with the other.
        /// </summary>
        private static bool IsPasswordEquals(object value1, object value2)
        {
            var stringCurrentValue = value1 is SecureString passwordValue1 ? passwordValue1.ConvertToUnSecureString() : value1 as string;
            var stringNewValue = value2 is SecureString passwordValue2 ? passwordValue2.ConvertToUnSecureString() : value2 as string;

            // Two empty values count as equal even when one is null and the other is an empty
            // string.
            if (PrimitiveValueConverter.IsEmpty(stringCurrentValue) && PrimitiveValueConverter.IsEmpty(stringNewValue))
            {
                return true;
            }

            return stringCurrentValue == stringNewValue;
        }
    }
}
