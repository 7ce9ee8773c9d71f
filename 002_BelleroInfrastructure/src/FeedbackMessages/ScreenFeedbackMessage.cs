/*
 * Builds the message for a screen item. Property is the item's property name rewritten by
 * CheckForStructListProperty, and Path is the screen element name and the model name joined by a
 * dot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Infrastructure.FeedbackMessages
{
    public sealed class ScreenFeedbackMessage : FeedbackMessage
    {
        /// <summary>
        /// A property must contain one of these as a substring to be rewritten, so "Items" also
        /// passes because it contains "Item". "Range" passes this gate but matches no branch below,
        /// so it comes back unchanged.
        /// </summary>
        readonly List<string> _stringList = new List<string>() { "Channels", "States", "Item", "Range" };

        public ScreenFeedbackMessage(ITargetService service, IFeedbackItem item, string source, ILocalizationFactory localizationFactory)
            : base(item, source, service, localizationFactory)
        {
            if (FeedbackItem is ScreenFeedbackItem)
            {
                Property = CheckForStructListProperty(((ScreenFeedbackItem)FeedbackItem).PropertyName);

                if (Item != null)
                {
                    var panelType = CommonHelper.Parse(Item.PanelType);
                    var screenandModelName = TargetService.ScreenService?.GetElementName(Item.ScreenId, panelType) ?? string.Empty;
                    // Example: screen "Main" and model "Button1" give "Main.Button1". With no
                    // screen name the path is just "Button1", and with no model name it is "Main".
                    screenandModelName = string.IsNullOrEmpty(screenandModelName) ? string.Empty : screenandModelName + (string.IsNullOrEmpty(Item.ModelName) ? string.Empty : ".");
                    Path = $"{screenandModelName}{Item.ModelName}";
                }
            }
        }

        /// <summary>
        /// Renames numbered list segments. "Channels.2.Color" becomes "Channels.Channel2.Color"
        /// when IsNumeric accepts "2". "States.1.Text" becomes "States.State1.Text" with no numeric
        /// check. "Items.3.Text" becomes just "Items.Item3", dropping the later segments.
        /// Properties with fewer than three segments, such as "Channels.2", are returned as they
        /// are.
        /// </summary>
        private string CheckForStructListProperty(string property)
        {
            if (string.IsNullOrEmpty(property) || !property.Contains(".") || !_stringList.Any(property.Contains))
            {
                return property;
            }

            string[] propertyStrings = property.Split('.');

            if (propertyStrings.Length == 0 || propertyStrings.Length < 3)
            {
                return property;
            }

            string index = propertyStrings[1];

            if (propertyStrings[0].Equals("Channels", StringComparison.Ordinal) && IsNumeric(index))
            {
                propertyStrings[1] = "Channel" + index;
                return string.Join(".", propertyStrings);
            }

            if (propertyStrings[0].Equals("States", StringComparison.Ordinal))
            {
                propertyStrings[1] = "State" + index;
                return string.Join(".", propertyStrings);
            }

            if (propertyStrings[0].Equals("Items", StringComparison.Ordinal))
            {
                return "Items.Item" + index;
            }

            return property;
        }

        /// <summary>
        /// Null when the item is not a ScreenFeedbackItem.
        /// </summary>
        private ScreenFeedbackItem Item => FeedbackItem as ScreenFeedbackItem;
    }
}
