/*
 * Builds the location text for user-management validation messages by choosing a path setter from
 * the runtime type of the item. The group check runs first, then user, then settings, and the
 * first match wins. Other item types are ignored without an exception, which leaves Property and
 * Path as the base constructor set them.
 */
using System;
using System.Linq;
using System.Text;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Interfaces;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    #region UserManagementFeedbackMessage

    public class UserManagementFeedbackMessage : FeedbackMessage
    {
        #region Constructors

        public UserManagementFeedbackMessage( ITargetService service, IFeedbackItem item, string source, ILocalizationFactory localizationFactory ) :
            base( item, source, service, localizationFactory )
        {
            // Put more specific item types ahead of any type they derive from, otherwise they are
            // caught by the broader check.
            if ( item is UserGroupFeedbackItem )
            {
                SetUserGroupPath( (UserGroupFeedbackItem)item );
            }

            else if ( item is UserFeedbackItem )
            {
                SetUserPath( (UserFeedbackItem)item );
            }

            else if ( item is SettingsFeedbackItem )
            {
                SetSettingsPath( (SettingsFeedbackItem)item );
            }            
        }

        #endregion
        #region Methods

        /// <summary>
        /// Settings items always get the fixed path "Settings", plus the property name from the
        /// item.
        /// </summary>
        private void SetSettingsPath( SettingsFeedbackItem item )
        {
            Property = item.PropertyName;
            var path = new StringBuilder();
            path.Append( "Settings" );

            if ( string.Equals( path.ToString(), string.Empty, StringComparison.Ordinal ) )
            {
                return;
            }

            Path = path.ToString();
        }

        /// <summary>
        /// The path is the group's own name with no parent prefix.
        /// </summary>
        private void SetUserGroupPath( UserGroupFeedbackItem item )
        {
            Property = item.PropertyName;
            var path = new StringBuilder();
            path.Append( ( item.Name ?? string.Empty ) );

            // A null or empty name returns early. Property is already set by then, but Path keeps
            // its earlier value.
            if ( string.Equals( path.ToString(), string.Empty, StringComparison.Ordinal ) )
            {
                return;
            }

            Path = path.ToString();
        }

        /// <summary>
        /// Same as the group case, using the user's name as the whole path.
        /// </summary>
        private void SetUserPath( UserFeedbackItem item )
        {
            Property = item.PropertyName;
            var path = new StringBuilder();
            path.Append( ( item.Name ?? string.Empty ) );

            // A nameless user leaves Path unchanged while Property is already set.
            if ( string.Equals( path.ToString(), string.Empty, StringComparison.Ordinal ) )
            {
                return;
            }

            Path = path.ToString();
        }

        #endregion
    }

    #endregion UserManagementFeedbackMessage
}
