/*
 * Wraps the module's object construction in static factory methods, so callers create
 * feedback-message factories, intellisense helpers, scope items and source info in one place. Each
 * method only forwards its arguments to a constructor and returns the new object. Nothing is
 * cached or shared between calls.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure;
using Bellero.Infrastructure.FeedbackMessages;
using Bellero.Modules.CrossReference.Helper;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.CrossReference
{
    internal static class CrossReferenceInstanceHelper
    {
        public static FeedbackMessageFactory GetFeedbackMessageFactoryInstance(ITargetService targetService, ILocalizationFactory localizationFactory)
        {
            return new FeedbackMessageFactory(targetService, localizationFactory);
        }

        public static CrossReferenceIntellisenseHelper GetIntellisenseHelperInstance(ITargetService targetService, IUnityContainer unityContainer)
        {
            return new CrossReferenceIntellisenseHelper(targetService, unityContainer);
        }

        /// <summary>
        /// Reorders the arguments for the enum-based ScopeTypeItem constructor; the item's display
        /// text comes from the enum's description attribute.
        /// </summary>
        public static ScopeTypeItem GetScopeTypeItemInstance(ILocalizationFactory localizationFactory, TargetScope targetScope, ControlType type)
        {
            return new ScopeTypeItem(targetScope, type, localizationFactory);
        }

        /// <summary>
        /// Leaving scopes null builds a leaf item; a non-null list makes this item the ParentScope
        /// of each child.
        /// </summary>
        public static ScopeTypeItem GetScopeTypeItemInstance(string name, string localizationKey,  ILocalizationFactory localizationFactory, ControlType type, IList<ScopeTypeItem> scopes = null)
        {
            return new ScopeTypeItem(name, localizationKey, localizationFactory, type, scopes);
        }

        public static ISourceInfo GetSourceInfoInstance(ISourceItem sourceItem)
        {
            // sourceItem must not be null because its Source and SourceFullPath are read directly
            // into the new SourceInfo.
            return new SourceInfo(sourceItem.Source, sourceItem.SourceFullPath);
        }
    }
}
