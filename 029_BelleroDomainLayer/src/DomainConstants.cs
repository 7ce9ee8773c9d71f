using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer
{
    /// <summary>
    /// Names of the project cache's files and keys that the compatibility migrators read.
    /// </summary>
    internal static class DomainConstants
    {
        internal static class Misc
        {
            /// <summary>The variables' bindings, as the variable service saves them.</summary>
            public const string VariableBindingDatFileName = "Variable.binding.dat";
        }

        /// <summary>
        /// The saved feedback items (Validations.dat) and the keys of one item, as FeedbackItem and
        /// ErrorIdentifier save them.
        /// </summary>
        internal static class Validation
        {
            public const string ValidationsFileName = CommonStrings.ValidationFileName;
            public const string FeedbackItemsKey = "FeedbackItems";
            public const string TypeKey = "Type";
            public const string IdentifierKey = "Identifier";
            public const string ErrorKey = "ErrorMessageKey";
            public const string ExtensionKey = "Extension";
            public const string GroupIdKey = "GroupId";

            /// <summary>A feedback item's type is the name of its class.</summary>
            public const string UserGroupFeedbackItemType = nameof(UserGroupFeedbackItem);
        }
    }
}
