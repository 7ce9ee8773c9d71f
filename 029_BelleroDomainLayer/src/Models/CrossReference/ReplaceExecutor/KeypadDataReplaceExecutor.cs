/*
 * Resolves the property that a keypad cross-reference item points to, so the base executor can
 * check or replace its binding. The keypad tree folder is fetched from the screen service, and its
 * children are scanned for the keypad whose identifier matches the item's KeypadID. The matching
 * keypad becomes PropertyObject, and its named property is returned.
 */
using static Bellero.SharedInterfaces.Extensions.PropertyCollectionExtensions;
using System;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor
{
    public class KeypadDataReplaceExecutor : BaseReplaceExecutor
    {
        private readonly ITargetService _targetService;

        public KeypadDataReplaceExecutor(ITargetService targetService, IEventPublisher eventPublisher)
            : base(targetService, eventPublisher)
        {
            _targetService = targetService;
        }

        public override IProperty GetProperty(IReferenceItem referenceItem)
        {
            IProperty property = null;

            if (referenceItem?.TargetItem?.ItemType == FeedbackItemType.Keypad)
            {
                if (!(referenceItem.TargetItem is KeypadModelFeedbackItem keypadModelFeedbackItem))
                {
                    return null;
                }

                // If the keypad tree is not a folder, no property is returned and no non-replace
                // record is raised.
                if (!(_targetService.ScreenService.GetTreeModel(ScreenDesignItemType.Keypad) is IScreenFolderModel folder))
                {
                    return null;
                }

                // The loop does not stop at a match, so if several keypads share the identifier
                // the last one wins.
                foreach (KeypadModel child in folder.Children)
                {
                    if (child != null
                        && child.Identifier != null
                        && child.Identifier.Equals(keypadModelFeedbackItem.KeypadID, StringComparison.Ordinal))
                    {
                        PropertyObject = child;
                        property = child.Properties?.GetProperty(keypadModelFeedbackItem.PropertyName);
                    }
                }
            }

            return property;
        }
    }
}
