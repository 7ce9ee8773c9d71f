using System;
using System.Collections.Generic;
using System.Linq;

using Bellero.Core.Annotations;
using Bellero.Core.Events;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using Bellero.Shared.Extensions;

using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.Helpers
{
    /// <summary>
    /// The navigation helper class.
    /// </summary>
    public static class NavigationHelper
    {
        /// <summary>
        /// Gets the local variable navigation arguments.
        /// </summary>
        /// <param name="screenId">The screen identifier.</param>
        /// <param name="idToSelect">The identifiers to select.</param>
        /// <param name="propertyFullName">Full name of the property.</param>
        /// <param name="parentIds">The parent identifiers if any</param>
        /// <returns>A <see cref="NavigateToViewEventArgs" /> instance.</returns>
        public static NavigateToViewEventArgs GetLocalVariableNavigationArgs(Guid screenId, IList<Guid> idToSelect = null, string propertyFullName = null, IList<Guid> parentIds = null)
        {
            // With no ids to select, the arguments only open the local variable view for the
            // screen.
            var retVal = new NavigateToViewEventArgs("LocalVariableView", screenId);

            if (idToSelect != null && idToSelect.Any())
            {
                idToSelect.ForEach(id =>
                {
                    var navigationIdentifier = new NavigationObjectIdentifier(ObjectType.LocalVariable, null, id, screenId, propertyFullName);
                    // Every identifier receives the same parent ids. A null list leaves ParentIds
                    // as the identifier created it.
                    if (parentIds != null)
                    {
                        navigationIdentifier.ParentIds.AddRange(parentIds);
                    }

                    retVal.ObjectsToNavigate.Add(navigationIdentifier);
                });
            }

            return retVal;
        }

        /// <summary>
        /// Gets the block navigation arguments.
        /// </summary>
        /// <param name="screenId">The screen identifier.</param>
        /// <param name="subType">The sub type.</param>
        /// <param name="idToSelect">The identifiers to select.</param>
        /// <param name="propertyFullName">Full name of the property.</param>
        /// <param name="parentIds">The parent identifiers if any</param>
        /// <returns>A <see cref="NavigateToViewEventArgs" /> instance.</returns>
        public static NavigateToViewEventArgs GetBlockNavigationArgs(Guid screenId, string subType, IList<Guid> idToSelect = null, string propertyFullName = null, IList<Guid> parentIds = null)
        {
            // The subType is passed through unchanged into every identifier, so all selected
            // blocks share one sub type.
            var retVal = new NavigateToViewEventArgs("BlockEditorView", screenId);

            if (idToSelect != null && idToSelect.Any())
            {
                idToSelect.ForEach(id =>
                {
                    var navigationIdentifier = new NavigationObjectIdentifier(ObjectType.BlockSection, subType, id, screenId, propertyFullName);
                    if (parentIds != null)
                    {
                        navigationIdentifier.ParentIds.AddRange(parentIds);
                    }

                    retVal.ObjectsToNavigate.Add(navigationIdentifier);
                });
            }

            return retVal;
        }

        /// <summary>
        /// Gets the block navigation arguments.
        /// </summary>
        /// <param name="sectionIdentifier">Identifier of the section.</param>
        /// <returns>A <see cref="NavigateToViewEventArgs" /> instance.</returns>
        public static NavigateToViewEventArgs GetBlockNavigationArgs([NotNull] SectionIdentifier sectionIdentifier)
        {
            if (sectionIdentifier == null)
            {
                throw new ArgumentNullException(nameof(sectionIdentifier));
            }

            // The target screen is taken from the section identifier, and the identifier itself is
            // the only object navigated to.
            var retVal = new NavigateToViewEventArgs("BlockEditorView", sectionIdentifier.ScreenUniqueId);

            retVal.ObjectsToNavigate.Add(sectionIdentifier);

            return retVal;
        }

        /// <summary>
        /// Gets the text script navigation arguments.
        /// </summary>
        /// <param name="sectionIdentifier">Identifier of the section.</param>
        /// <returns>A <see cref="NavigateToViewEventArgs" /> instance.</returns>
        public static NavigateToViewEventArgs GetTextScriptNavigationArgs([NotNull] SectionIdentifier sectionIdentifier)
        {
            if (sectionIdentifier == null)
            {
                throw new ArgumentNullException(nameof(sectionIdentifier));
            }

            // Same shape as the block overload, but it opens the text script editor instead.
            var retVal = new NavigateToViewEventArgs("TextScriptEditorView", sectionIdentifier.ScreenUniqueId);

            retVal.ObjectsToNavigate.Add(sectionIdentifier);

            return retVal;
        }

        /// <summary>
        /// Gets the graphic object navigation arguments.
        /// </summary>
        /// <param name="screenId">The screen identifier.</param>
        /// <returns>A <see cref="NavigateToViewEventArgs" /> instance.</returns>
        public static NavigateToViewEventArgs GetGraphicObjectNavigationArgs(Guid screenId)
        {
            return new NavigateToViewEventArgs("ScreenView", screenId);
        }

        /// <summary>
        /// Gets the graphic object navigation arguments.
        /// </summary>
        /// <param name="screenId">The screen identifier.</param>
        /// <param name="idsToSelect">The identifiers to select.</param>
        /// <returns>A <see cref="NavigateToViewEventArgs" /> instance.</returns>
        public static NavigateToViewEventArgs GetGraphicObjectNavigationArgs(Guid screenId, IList<NavigationObjectIdentifier> idsToSelect)
        {
            // A null or empty list opens the screen view with nothing selected.
            var retVal = new NavigateToViewEventArgs("ScreenView", screenId);

            if (idsToSelect != null && idsToSelect.Any())
            {
                retVal.ObjectsToNavigate.AddRange(idsToSelect);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the screen explorer navigation arguments.
        /// </summary>
        /// <param name="viewKey">The view key.</param>
        /// <param name="screenId">The screen identifier.</param>
        /// <param name="type">The type.</param>
        /// <param name="idToSelect">The identifier to select.</param>
        /// <param name="propertyFullName">Full name of the property.</param>
        /// <returns>A <see cref="NavigateToViewEventArgs" /> instance.</returns>
        public static NavigateToViewEventArgs GetScreenExplorerNavigationArgs(string viewKey, Guid? screenId, ObjectType type, Guid idToSelect, string propertyFullName = null)
        {
            // The screen id may be null. The same value is used both as the view target and in the
            // identifier.
            var retVal = new NavigateToViewEventArgs(viewKey, screenId);
            var navigationIdentifier = new NavigationObjectIdentifier(type, null, idToSelect, screenId, propertyFullName);

            retVal.ObjectsToNavigate.Add(navigationIdentifier);

            return retVal;
        }

        /// <summary>
        /// Gets the navigation arguments.
        /// </summary>
        /// <returns>A <see cref="NavigateToViewEventArgs" /> instance.</returns>
        public static NavigateToViewEventArgs GetNavigationArgs()
        {
            return null;
        }
    }
}
