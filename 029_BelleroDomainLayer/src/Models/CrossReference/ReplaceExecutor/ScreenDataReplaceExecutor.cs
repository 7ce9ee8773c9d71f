/*
 * Resolves the property that a screen or screen-folder cross-reference targets, and adapts
 * indirect-binding replacement values for screens. GetProperty dispatches on the item type, and
 * any returned property whose value is an IBinding is synchronized first. A screen lookup records
 * in _screen and _isLoaded which screen was fetched and whether it was already loaded.
 * InvokeReplace reads these after the base replace and queues a screen that was not loaded for
 * disposal. ModifySourceProperty rewrites constant-value indirect binding items into the binding
 * dictionary that the screen service builds for the referenced screen.
 */
using static Bellero.SharedInterfaces.Extensions.PropertyCollectionExtensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor
{
    public class ScreenDataReplaceExecutor : BaseReplaceExecutor
    {
        private readonly ITargetService _targetService;
        /// <summary>
        /// _isLoaded and _screen are written only by GetScreenProperty and keep the values of the
        /// last screen lookup; folder lookups leave them unchanged.
        /// </summary>
        private bool _isLoaded;
        private IScreenModel _screen;

        public ScreenDataReplaceExecutor(ITargetService targetService, IEventPublisher eventHandler) : base(targetService, eventHandler)
        {
            _targetService = targetService;
        }

        public override IProperty GetProperty(IReferenceItem referenceItem)
        {
            IProperty property = null;

            if (referenceItem?.TargetItem?.ItemType == FeedbackItemType.Screen)
            {
                property = GetScreenProperty(referenceItem);
            }
            // An item has a single type, so at most one of the two lookups runs.
            if (referenceItem?.TargetItem?.ItemType == FeedbackItemType.ScreenFolder)
            {
                property = GetScreenFolderProperty(referenceItem);
            }
            if (property != null)
            {
                (property.Value as IBinding)?.Synchronize();
            }

            return property;
        }

        public override void ModifySourceProperty(ref SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            if(toBeReplacedWith is ReplaceIndirectBindingParameterItem item)
            {
                // Only constant-value sources are rewritten; other source types leave the item as
                // it is.
                if (item.SourceType != SourceType.ConstantValue)
                    return;
                item.BindingSource.TryGetValue("Source", out string constantValue);
                // The binding key joins the target screen name and the constant, so TargetName
                // "Main" with constant "Speed" gives "Main.Speed".
                IDictionary<string, object> valueDictionary = _targetService.ScreenService.GetBindingDictionary(referenceItem.TargetName + "." + constantValue);
                valueDictionary.TryGetValue("Source", out IDictionary<string, object> sourceDictionary);
                // The model entry sits two levels down, under Source and then Source again. It is
                // switched out of expression mode and, if it has no Property entry, given one with
                // an empty Name. The whole dictionary then becomes BindingSourceValue.
                sourceDictionary.TryGetValue("Source", out IDictionary<string, object> modelDictionary);
                modelDictionary["IsExpression"] = false;
                if (!modelDictionary.ContainsKey("Property"))
                {
                    modelDictionary["Property"] = new Dictionary<string, object> { { "Name", string.Empty } };
                }
                item.BindingSource["BindingSourceValue"] = valueDictionary;
            }
        }

        protected override void InvokeReplace(SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem, Action<IProperty, SourceParameterItem, IReferenceItem> replaceAction, bool isPrepareReplace = false, bool isUndo = false)
        {
            base.InvokeReplace(toBeReplacedWith, referenceItem, replaceAction, isPrepareReplace, isUndo);
            
            // A screen is queued for disposal only when it was not loaded before this executor
            // fetched it; screens that were already loaded are not queued.
            if(_screen != null && !_isLoaded)
            {
                AddScreenToDispose(_screen);
            }
        }

        private IProperty GetScreenFolderProperty(IReferenceItem referenceItem)
        {
            if (!(referenceItem.TargetItem is ScreenFolderFeedbackItem screenFolderFeedbackItem)) return null;
            if (_targetService?.ScreenService == null) return null;

            var screenFolder = _targetService?.ScreenService.GetScreenFolderProperty(screenFolderFeedbackItem.FolderName);
            if (screenFolder != null)
            {
                // The folder is found by FolderName alone, with no comparison against TargetName.
                return screenFolder.Properties.GetProperty(screenFolderFeedbackItem.PropertyName.Split('.'));
            }
            RaiseNonReplaceRecord(referenceItem);
            return null;
        }

        private IProperty GetScreenProperty(IReferenceItem referenceItem)
        {
            if(!(referenceItem.TargetItem is ScreenFeedbackItem screenFeedbackItem)) return null;
            
            var screenDesignItemType = CommonHelper.Parse(screenFeedbackItem.PanelType);
            if (_targetService?.ScreenService == null) return null;

            // The loaded flag is read before GetElement, so it reflects the screen's state before
            // this lookup.
            _isLoaded = _targetService.ScreenService.IsLoadedAny(screenFeedbackItem.ScreenId, screenDesignItemType);
            _screen = _targetService.ScreenService.GetElement(screenFeedbackItem.ScreenId, screenDesignItemType) as IScreenModel;

            if (_screen != null && _screen.Name.Equals(referenceItem.TargetName, StringComparison.Ordinal))
            {
                var modelName = screenFeedbackItem.ModelName;
                if (string.IsNullOrEmpty(modelName))
                {
                    // An empty ModelName targets the screen's own properties through the dotted
                    // PropertyName path.
                    return _screen?.Properties?.GetProperty(screenFeedbackItem.PropertyName.Split('.'));
                }
                IPropertyObject model = null;
                // Otherwise the search covers the first top-level property object and all of its
                // descendants, including itself, and takes the first one whose name equals
                // ModelName under ordinal ==.
                var descendantModels = _screen.PropertyObjects?.First()?.DescendantsAndSelf(x => x.PropertyObjects)?.ToList();
                if (descendantModels != null && descendantModels.Any()) 
                {
                    foreach (var innerModel in descendantModels)
                    {
                        if (innerModel != null && innerModel.Name == modelName)
                        {
                            model = innerModel;
                            break;
                        }
                    }
                }
                if(model != null)
                {
                    return model.Properties.GetProperty(screenFeedbackItem.PropertyName.Split('.'));
                }
                RaiseNonReplaceRecord(referenceItem);
                return null;
            }
            RaiseNonReplaceRecord(referenceItem);
            return null;
        }
    }
}
