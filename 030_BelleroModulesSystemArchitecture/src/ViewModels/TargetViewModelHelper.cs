using Bellero.Core;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.SystemArchitecture.Undo;
using Bellero.Shared;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;
using Domain.Core.ValidationSystem;
using System;
using System.Linq;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    /// <summary>
    /// A helper class to support target ViewModels in the same namespace.
    /// Handles some duplicate content</summary>
    internal static class TargetViewModelHelper
    {
        #region Public methods

        /// <summary>
        /// Create the undo command for adding an item to a target
        /// </summary>
        /// <param name="propertyObject">The model of the calling item</param>
        /// <param name="listPropertyFullName">The path to the property that will be modified</param>
        /// <param name="oldCount">The count of the property before modification</param>
        /// <param name="newCount">The count of the property after modification</param>
        /// <param name="targetService">A service to perform the modification</param>
        /// <param name="patchFactory">A patch factory to create the undo command</param>
        /// <param name="resourceProviderService"></param>
        /// <returns>The undo command</returns>
        public static UndoCommand AddItem(IUniqueModel propertyObject,
            string listPropertyFullName,
            int oldCount,
            int newCount,
            ITargetService targetService,
            IPatchFactory patchFactory,
            IResourceProviderService resourceProviderService)
        {
            #region Validate arguments

            if (string.IsNullOrEmpty(listPropertyFullName))
            {
                throw Exceptions.ArgumentCannotBeEmpty(nameof(listPropertyFullName));
            }

            #endregion

            var target = propertyObject as Target;

            // Only targets get a command; any other model returns null and callers must allow for
            // that.
            if (target is null)
            {
                return null;
            }

            var listProperty = target.GetProperty(listPropertyFullName) as IListProperty;

            // The path has to resolve to a list property on this target; any other property kind
            // is rejected here before the command is built.
            if (listProperty is null)
            {
                throw new NotSupportedException("Invalid property listPropertyFullName");
            }

            // A positive difference is the number of entries appended; with oldCount 3 and
            // newCount 5 two entries are added, and IndexToModify is set to oldCount, so they
            // start at index 3.
            var countToAdd = newCount - oldCount;

            return new TargetUpdateCommand(targetService,
                                           propertyObject.UniqueId,
                                           new ListTargetUndoRedoContext(target.Name, listPropertyFullName, null, countToAdd)
                                           {
                                               IsItemAdded = true,
                                               IndexToModify = oldCount
                                           },
                                           patchFactory, resourceProviderService);
        }

        /// <summary>
        /// Create the undo command for removing an item from a target
        /// </summary>
        /// <param name="propertyObject">The model of the calling item</param>
        /// <param name="listPropertyFullName">The path to the property that will be modified</param>
        /// <param name="oldCount">The count of the property before modification</param>
        /// <param name="newCount">The count of the property after modification</param>
        /// <param name="targetService">A service to perform the modification</param>
        /// <param name="patchFactory">A patch factory to create the undo command</param>
        /// <param name="resourceProviderService"></param>
        /// <returns>The undo command</returns>
        public static UndoCommand RemoveItem(IUniqueModel propertyObject,
            string listPropertyFullName,
            int oldCount,
            int newCount,
            ITargetService targetService,
            IPatchFactory patchFactory,
            IResourceProviderService resourceProviderService)
        {
            #region Validate arguments

            if (string.IsNullOrEmpty(listPropertyFullName))
            {
                throw Exceptions.ArgumentCannotBeEmpty(nameof(listPropertyFullName));
            }

            #endregion

            var target = propertyObject as Target;

            // Only targets get a command; any other model returns null and callers must allow for
            // that.
            if (target is null)
            {
                return null;
            }

            var listProperty = target.GetProperty(listPropertyFullName) as IListProperty;

            // The path has to resolve to a list property on this target, and its current entries
            // are used for the backup below.
            if (listProperty is null)
            {
                throw new NotSupportedException("Invalid property listPropertyFullName");
            }

            return new TargetUpdateCommand(targetService,
                                           propertyObject.UniqueId,
                                           new ListTargetUndoRedoContext(target.Name, listPropertyFullName, null, oldCount - newCount)
                                           {
                                               IsItemAdded = false,
                                               IndexToModify = newCount,
                                               BackUpValue = listProperty.ElementAt(oldCount - 1).GetValue()
                                           },
                                           patchFactory, resourceProviderService);
        }

        /// <summary>
        /// Create the undo command for removing an item by index from a target
        /// </summary>
        /// <param name="propertyObject">The model of the calling item</param>
        /// <param name="listPropertyFullName">The path to the property that will be modified</param>
        /// <param name="index">The index to remove</param>
        /// <param name="targetService">A service to perform the modification</param>
        /// <param name="patchFactory">A patch factory to create the undo command</param>
        /// <param name="resourceProviderService"></param>
        /// <returns>The undo command</returns>
        public static UndoCommand RemoveAt(PropertyObject propertyObject,
            string listPropertyFullName,
            int index,
            ITargetService targetService,
            IPatchFactory patchFactory,
            IResourceProviderService resourceProviderService)
        {
            #region Validate arguments

            if (string.IsNullOrEmpty(listPropertyFullName))
            {
                throw Exceptions.ArgumentCannotBeEmpty(nameof(listPropertyFullName));
            }

            #endregion

            var target = propertyObject as Target;

            // Only targets get a command; any other model returns null and callers must allow for
            // that.
            if (target is null)
            {
                return null;
            }

            var listProperty = target.GetProperty(listPropertyFullName) as IListProperty;

            // The path has to resolve to a list property on this target, and its current entries
            // are used for the backup below.
            if (listProperty is null)
            {
                throw new NotSupportedException("Invalid property listPropertyFullName");
            }

            return new TargetUpdateCommand(targetService,
                                            propertyObject.UniqueId,
                                            new ListTargetUndoRedoContext(target.Name, listPropertyFullName, null, 1)
                                            {
                                                IsItemAdded = false,
                                                IndexToModify = index,
                                                BackUpValue = listProperty.ElementAt(index).GetValue()
                                            },
                                            patchFactory, resourceProviderService);
        }

        /// <summary>
        /// Builds the request to open the target explorer. Without a target id the request holds no
        /// object to navigate to; with one, the explorer is asked to select that target and, if
        /// given, the property path.
        /// </summary>
        public static NavigateToViewEventArgs GeNavigationArgs(Guid? targetId = null,
            string propertyFullName = null)
        {
            var navigationArgs = new NavigateToViewEventArgs("TargetExplorer");

            if (targetId.HasValue)
            {
                var objectIdentifier = new NavigationObjectIdentifier(ObjectType.Target, uniqueId: targetId.Value, propertyFullName: propertyFullName);

                navigationArgs.ObjectsToNavigate.Add(objectIdentifier);
            }

            return navigationArgs;
        }
        /// <summary>
        /// Creates the target update by patch command async.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="propertyFullName"></param>
        /// <param name="value"></param>
        /// <param name="targetService"></param>
        /// <param name="resourceProviderService"></param>
        /// <param name="patchFactory"></param>
        /// <param name="serviceClientFactory"></param>
        /// <returns></returns>
        public static UndoCommand CreateTargetUpdateByPatchCommandAsync(PropertyObject model,
                                                                        string propertyFullName, object value,
                                                                        ITargetService targetService,
                                                                        IResourceProviderService resourceProviderService,
                                                                        IPatchFactory patchFactory,
                                                                        IServiceClientFactory serviceClientFactory)
        {
            // The current value is read before the change so the undo context holds both old and
            // new values.
            var oldValue = PatchPropertyInfo.GetPropertyValue(model, propertyFullName);

            // Resource values get their own command whenever either the old or the new value is a
            // ResourceValue, so switching between a plain value and a resource is handled there
            // too; this check comes first, so resource values never reach the colour or name
            // handling.
            if (oldValue is ResourceValue || value is ResourceValue)
            {
                var resourceValueCommandManager = new ResourceValueChangeCommandManager(resourceProviderService);
                return new ResourceValueChangeCommand(targetService,
                                                      model.UniqueId,
                                                      new TargetUndoRedoContext(model.Name, propertyFullName, oldValue, value),
                                                      patchFactory, resourceValueCommandManager, resourceProviderService);
            }

            // A ColorValue is unwrapped to its inner Value for the general update and the rename,
            // while the external-variable command below still receives the original value.
            var asColorValue = value as ColorValue;
            var newValue = asColorValue != null ? asColorValue.Value : value;

            // External-variable behaviour is handled by its own command, which also receives the
            // application limits from the service client factory.
            if (propertyFullName == "Preferences.ExternalVariableBehavior")
            {
                var limits = serviceClientFactory.GetInstance<IApplicationLimits>();
                return new ExternalVariableBehaviorUpdateCommand(targetService,
                                                                 model.UniqueId,
                                                                 new TargetUndoRedoContext(model.Name, propertyFullName, oldValue, value),
                                                                 patchFactory, limits, resourceProviderService);
            }
            else if (propertyFullName != "Name")
            {
                // Every property other than Name and the external-variable behaviour goes through
                // the general update command.
                return new TargetUpdateCommand(targetService,
                                                model.UniqueId,
                                                new TargetUndoRedoContext(model.Name, propertyFullName, oldValue, newValue),
                                                patchFactory, resourceProviderService);
            }

            //handle name rename
            var strNameValue = PrimitiveValueConverter.ConvertToString(value);
            // For a rename the old value is taken from the model's Name, replacing the value read
            // through the property path, so undo restores the name the target has now.
            oldValue = model.Name;

            // validate name.
            if (NameValidationHelper.ValidateName(ObjectType.Target, strNameValue).Any())
            {
                return null;
            }
            else
            {
                return new TargetUpdateCommand(targetService,
                                               model.UniqueId,
                                               new TargetUndoRedoContext(model.Name, propertyFullName, oldValue, newValue),
                                               patchFactory, resourceProviderService);
            }
        }
        #endregion
    }
}
