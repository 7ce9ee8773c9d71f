/*
 * Turns undo-stack command names into display text by choosing a resource key for each name and
 * formatting the text with the element name. Move, rotate and resize pick the plural key when no
 * element name is given and the singular key otherwise. Names with no case are returned unchanged.
 * The private constructor makes Default the only instance.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using BelleRo.ScreenDesigner.Core.Extensions;
    using Bellero.Core.Localization;
    using System.Globalization;

    public class CommandLocalizationProvider : ICommandNameLocalizationProvider
    {
        /// <summary>
        /// Single shared instance; UndoRedoStackProvider hands this same object to every undo data
        /// set it prepares.
        /// </summary>
        public static readonly CommandLocalizationProvider Default = new CommandLocalizationProvider();

        private CommandLocalizationProvider()
        {
        }

        /// <summary>
        /// Result comes from one switch case per command name. For example, "MoveObjects" with
        /// "Rect1" looks up CMB_UNDOSTACK_MOVE_OBJECT and formats it with "Rect1". With a null or
        /// empty name it looks up CMB_UNDOSTACK_MOVE_OBJECTS and formats it with no argument.
        /// </summary>
        public string Localize(string commandName, string elementName)
        {
            string localizedString;
            switch (commandName)
            {
                case "MoveObjects":
                    localizedString = GetLocalizedString(string.IsNullOrEmpty(elementName) ?
                        "CMB_UNDOSTACK_MOVE_OBJECTS" : "CMB_UNDOSTACK_MOVE_OBJECT", elementName);
                    break;

                case "RotateObjects":
                    localizedString = GetLocalizedString(string.IsNullOrEmpty(elementName) ?
                        "CMB_UNDOSTACK_ROTATE_OBJECTS" : "CMB_UNDOSTACK_ROTATE_OBJECT", elementName);
                    break;

                case "ResizeObjects":
                    localizedString = GetLocalizedString(string.IsNullOrEmpty(elementName) ?
                        "CMB_UNDOSTACK_RESIZE_OBJECTS" : "CMB_UNDOSTACK_RESIZE_OBJECT", elementName);
                    break;

                case "MovePoint":
                    // MovePoint always uses the singular key; an empty name still falls through to
                    // the argument-free formatting in GetLocalizedString.
                    localizedString = GetLocalizedString("CMB_UNDOSTACK_MOVE_POINT_OBJECT", elementName);
                    break;

                case "BringToFront":
                    localizedString = GetLocalizedString("CMB_UNDOSTACK_BRINGTOFRONT");
                    break;

                case "SendToBack":
                    localizedString = GetLocalizedString("CMB_UNDOSTACK_SENDTOBACK");
                    break;

                case "BringForward":
                    localizedString = GetLocalizedString("CMB_UNDOSTACK_MOVEFORWARD");
                    break;

                case "SendBackward":
                    localizedString = GetLocalizedString("CMB_UNDOSTACK_MOVEBACKWARD");
                    break;

                case "AlignLeft":
                    localizedString = GetLocalizedString("CMB_UNDOSTACK_ALIGN_LEFT");
                    break;

                case "AlignRight":
                    localizedString = GetLocalizedString("CMB_UNDOSTACK_ALIGN_RIGHT");
                    break;

                case "AlignCenter":
                    localizedString = GetLocalizedString("CMB_UNDOSTACK_ALIGN_CENTER");
                    break;

                case "AlignTop":
                    localizedString = GetLocalizedString("CMB_UNDOSTACK_ALIGN_TOP");
                    break;

                case "AlignBottom":
                    localizedString = GetLocalizedString("CMB_UNDOSTACK_ALIGN_BOTTOM");
                    break;

                case "AlignMiddle":
                    localizedString = GetLocalizedString("CMB_UNDOSTACK_ALIGN_MIDDLE");
                    break;

                case "DistributeHorizontal":
                    localizedString = GetLocalizedString("TBL_DISTRIBUTEH_LABEL");
                    break;

                case "DistributeVertical":
                    localizedString = GetLocalizedString("TBL_DISTRIBUTEV_LABEL");
                    break;

                case "MaskObject":
                    // The element name is appended after a space, not inserted through a format
                    // placeholder.
                    localizedString = GetLocalizedString("CMB_UNDOSTACK_MASKOBJECT") + " " + elementName;
                    break;

                case "ChangeValue":
                    // Only this case reads from the Bellero.Main.Localization resource set, and
                    // the element name carries two values rather than a name.
                    localizedString = GetChangeValueLocalizedStrings("UNDO_REDO_MSGFORMAT", elementName);
                    break;

                default:
                    // Unknown command names are shown as they are, untranslated.
                    localizedString = commandName;
                    break;
            }

            return localizedString;
        }

        /// <summary>
        /// Looks the key up in the Bellero.ScreenDesign.Localization resource set and formats it
        /// with the invariant culture. The text always passes through string.Format, even with no
        /// object name, so literal braces in it must be escaped as {{ and }}.
        /// </summary>
        private static string GetLocalizedString(string localizedString, string objectName = null)
        {
            var ci = CultureInfo.InvariantCulture;

            if (string.IsNullOrEmpty(objectName))
            {
                return string.Format(ci, LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", localizedString));
            }
            return string.Format(ci,
                LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                    localizedString), objectName);
        }

        // the value text holds the used value and the true value separated by a space
        private static string GetChangeValueLocalizedStrings(string localizedString, string objectPropertyName)
        {
            // objectPropertyName must be non-null and contain at least one space, or the split or
            // the [1] index throws. For example, "5 10" gives {0} = "5" and {1} = "10", and parts
            // after the second are ignored.
            var listOfStrings = objectPropertyName.Split(' ');
            return string.Format(CultureInfo.InvariantCulture,
                LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization",
                localizedString), listOfStrings[0], listOfStrings[1]);
        }
    }
}
