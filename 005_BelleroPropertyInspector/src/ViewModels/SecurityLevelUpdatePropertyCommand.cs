/*
 * Undo and redo entry for a security level change that applies the stored old or new integer level
 * to a user group found by id. The group id is captured at construction only when the edited
 * object is a user group; otherwise both directions do nothing. The description shown for the
 * entry is the localized format filled with the object and property names.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Globalization;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using System.Windows;
using Bellero.Infrastructure.Constants;
using Localization = Bellero.Infrastructure.Constants.Localization;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    public class SecurityLevelUpdatePropertyCommand : UndoableCommand
    {
        private IEventAggregator eventAggregator;

        /// <summary>
        /// Null unless the edited object implements IUserGroup.
        /// </summary>
        private int? groupId;

        private IPropertyValue newValue;

        private string objectName;

        private IPropertyValue oldValue;

        private string propertyName;
        private IUnityContainer unityContainer;

        public SecurityLevelUpdatePropertyCommand(IPropertyObject obj, IProperty target, IPropertyValue oldValue,
            IPropertyValue newValue, IScreenFocusManager manager, IUnityContainer unityContainer) : base(manager)
        {
            objectName = string.Empty;
            propertyName = string.Empty;

            objectName = obj?.Name;
            propertyName = target?.Name;
            groupId = (obj as IUserGroup)?.GroupId;
            this.oldValue = oldValue?.Clone();
            this.newValue = newValue?.Clone();
            this.unityContainer = unityContainer;

            // unityContainer must not be null, because Resolve is called on it directly.
            eventAggregator = unityContainer.Resolve<IEventAggregator>();

            Description = string.Format(CultureInfo.InvariantCulture,
                LocExtension.GetLocalizedValue<string>(
                    string.Concat(Localization.MainLocalizationAssembly, "UNDO_REDO_MSGFORMAT")) ??
                "Change Value {0} [{1}]",
                objectName, propertyName);
        }

        protected override void ConcreteRedo()
        {
            // The stored value must be an IntValue or the cast throws; a null value converts to
            // level 0.
            UpdateValue(Convert.ToInt32((((ValueProperty<int>)((IntValue)newValue))?.Value), CultureInfo.InvariantCulture));
        }

        protected override void ConcreteUndo()
        {
            UpdateValue(Convert.ToInt32((((ValueProperty<int>)((IntValue)oldValue))?.Value), CultureInfo.InvariantCulture));
        }

        private void UpdateValue(int securityLevel)
        {
            if (groupId != null)
            {
                // The group is looked up again on every undo or redo, and a group that is no
                // longer found is skipped without error.
                var userGroup = unityContainer.Resolve<IUserManagementService>().FindUserGroupById(groupId.Value);
                if (userGroup != null)
                {
                    userGroup.SecurityLevel = securityLevel;
                }
            }
        }
    }
}
