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

            /// <summary>The keys of a saved screen (its binding file's "Screen" with its id and type, its graphical objects and their children) and of a saved property.</summary>
            public const string ScreenKey = "Screen";
            public const string ScreenIdKey = "ScreenId";
            public const string ScreenTypeKey = "ScreenType";
            public const string GraphicalObjectsKey = "GraphicalObjects";
            public const string ChildrenKey = "Children";
            public const string NameKey = "Name";
            public const string PropertiesKey = "Properties";
            public const string ValueKey = "Value";

            /// <summary>A trend's channel list and a channel's variable ("Channels.1.Variable").</summary>
            public const string ChannelsKey = "Channels";
            public const string VariableKey = "Variable";

            /// <summary>The properties of an N-state lamp that set its state count and its range.</summary>
            public const string NumberOfStates = "NumberOfStates";
            public const string VariableType = "VariableType";
            public const string BitStateType = "BitStateType";
            public const string WordStateType = "WordStateType";
        }
    }
}
