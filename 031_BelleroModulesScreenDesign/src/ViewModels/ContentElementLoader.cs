/*
 * Builds a standalone visual tree for a stored content screen, and keeps the content displays on
 * opened screens in step with content changes. GetContentRootElementAsync maps an integer content
 * id to the content's unique id and loads its screen. It copies the screen's first child under
 * that unique id, creates a visual from the copy, fills in any missing size from the current
 * target resolution, and refreshes language-bound texts. Change notifications collect content
 * unique ids in a shared set, and a delayed call then invalidates each content display that shows,
 * or nests, a changed content before clearing the set.
 */
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.BindingManagement;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared;
using Bellero.UI.Shared.Helpers;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using Domain.Core;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using BRASANO.Core;
using BRASANO.Core.Contracts;
using BRASANO.Core.GraphicObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class ContentElementLoader : IContentElementLoader
    {
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly IDomainServiceProvider _serviceProvider;
        private readonly IScreenDesignService _screenDesignService;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        /// <summary>
        /// Runs ProcessChangesCore after a delay; NotifyChanges also queues its handling on this
        /// invoker's Dispatcher.
        /// </summary>
        private readonly DelayedMethodInvoker _invalidationInvoker = new DelayedMethodInvoker(1000, DispatcherPriority.ContextIdle);
        /// <summary>
        /// Unique ids of contents changed since the last processing. OnContentChange,
        /// OnChildrenChange and InvalidateAllContentDisplays fill it, IsModified reads it, and
        /// ProcessChangesCore empties it in a finally block, so each collected batch is handled
        /// once.
        /// </summary>
        private readonly HashSet<Guid> _changedContentIds = new HashSet<Guid>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentElementLoader" /> class.
        /// </summary>
        public ContentElementLoader([NotNull] IServiceClientFactory serviceClientFactory, [NotNull] IDomainServiceProvider serviceProvider)
        {
            _serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
            _screenDesignService = serviceProvider.GetService<IScreenDesignService>();
            _propertyObjectFactory = serviceProvider.GetService<IPropertyObjectFactory>();
        }

        /// <summary>
        /// Retrieves the content root element.
        /// </summary>
        /// <param name="contentId">The content identifier.</param>
        /// <returns></returns>
        public async Task<IElement> GetContentRootElementAsync(int contentId)
        {
            // A failed navigation lookup gives null, and the method then returns null instead of
            // throwing.
            var contentUniqueId = this.GetUniqueIdFromContentId(contentId);
            if (contentUniqueId == null)
            {
                return null;
            }

            var screen = await _screenDesignService.GetScreenAsync(contentUniqueId.Value);
            if (screen == null)
            {
                return null;
            }

            // The content's root graphic object is taken as the first child of the loaded screen.
            var contentPropertyObject = screen.Children[0].Cast<GraphicObject>();

            // Works on a copy rather than the object the service returned, and copies external
            // language data so the language bindings refreshed below have their data.
            contentPropertyObject = _propertyObjectFactory.CreateCopy(contentPropertyObject, new CopyOptions(copyExternalLanguageData: true)).Cast<GraphicObject>();
            contentPropertyObject.UniqueId = contentUniqueId.Value;

            var element = GraphicObjectFactory.CreateVisual(contentPropertyObject).Cast<IContainerElement>();

            // Without a stored Width, ActualWidth falls back to the target resolution's first
            // item; for example, a 1920 x 1080 target gives ActualWidth 1920, and Height below
            // works the same with 1080.
            if (contentPropertyObject.GetValue("Width") == null)
            {
                element["ActualWidth"] = ScreenDesignContext.Instance.CurrentTargetResolution.Item1;
            }

            if (contentPropertyObject.GetValue("Height") == null)
            {
                element["ActualHeight"] = ScreenDesignContext.Instance.CurrentTargetResolution.Item2;
            }

            // ConfigureAwait(true) resumes on the captured context, so the visual element is
            // returned on the calling thread.
            await UpdateLanguageBindings(element).ConfigureAwait(true);

            return element;
        }

        /// <summary>
        /// Returns the unique identifier of the content with the given id.
        /// </summary>
        /// <param name="contentId">Id of IContent.</param>
        /// <returns></returns>
        private Guid? GetUniqueIdFromContentId(int contentId)
        {
            var ids = new[] { contentId };
            // Looks up navigation info for this single id in the Contents root folder only.
            var info = this._screenDesignService.GetNavigationObjectByIds(ids, NavigationRootFolderType.Contents);

            if (info == null)
            {
                return null;
            }

            // When the result is empty, FirstOrDefault yields a default pair whose Value is null,
            // so the ?. operator makes the method return null.
            return info.FirstOrDefault().Value?.UniqueId;
        }

        private async Task UpdateLanguageBindings(IContainerElement element)
        {
            var serviceProvider = this._serviceProvider;
            var appEnvService = serviceProvider.GetService<IAppEnvService>();
            // Without a current project there is no store to read language texts from, so the
            // texts are left as they are.
            if (!appEnvService.CurrentProjectId.HasValue)
            {
                return;
            }
            var storeInfo = new StoreInfo
            {
                StoreId = appEnvService.CurrentProjectId.Value,
                StoreType = StoreType.Project,
            };

            // Gathers the root element together with every descendant that is a GraphicVisualBase.
            // The filter passed below limits the update to bindings whose ScreenId equals the root
            // element's Id.
            var children = element.Children.EnumerateSelfAndDescendants().Concat(element).OfType<GraphicVisualBase>();
            await LanguageBindingUpdateHelper.UpdateLanguageBindingTextForContentDisplayAsync(
                 t => t.ScreenId == element.Id, children, this._serviceClientFactory, storeInfo).ConfigureAwait(true);
        }

        /// <summary>
        /// This method is not async, so null arguments throw at call time instead of being stored
        /// in a returned task. The async work is done in the core method.
        /// </summary>
        public static Task UpdateLanguageBindingTextsAsync([NotNull] ContentDisplayGraphicVisual contentDisplay,
            [NotNull] IServiceClientFactory serviceClientFactory,
            [NotNull] StoreInfo storeInfo)
        {
            if (contentDisplay == null)
            {
                throw new ArgumentNullException(nameof(contentDisplay));
            }

            if (serviceClientFactory == null)
            {
                throw new ArgumentNullException(nameof(serviceClientFactory));
            }

            if (storeInfo == null)
            {
                throw new ArgumentNullException(nameof(storeInfo));
            }

            return UpdateLanguageBindingTextsCoreAsync(contentDisplay, serviceClientFactory, storeInfo);
        }

        private static async Task UpdateLanguageBindingTextsCoreAsync(ContentDisplayGraphicVisual contentDisplay, IServiceClientFactory serviceClientFactory, StoreInfo storeInfo)
        {
            // Unique ids of the display and all its nested displays, skipping any without content.
            // A binding is updated only when its ScreenId is in this set.
            var contentIds = contentDisplay.Cast<ContentDisplayGraphicVisual>().NestedContentDisplays.Concat(contentDisplay)
                .Where(c => c.ContentUniqueId != null).Select(c => c.ContentUniqueId.Value).ToHashedSet();
            // Root elements of the same displays, with null roots dropped, expanded to all their
            // descendants.
            var elements = contentDisplay.Cast<ContentDisplayGraphicVisual>().NestedContentDisplays.Concat(contentDisplay)
                .Select(c => c.RootElement).Where(c => c != null).EnumerateSelfAndDescendants().OfType<GraphicVisualBase>();

            await LanguageBindingUpdateHelper.UpdateLanguageBindingTextForContentDisplayAsync(t => t.ScreenId != null && contentIds.Contains(t.ScreenId.Value),
                elements, serviceClientFactory, storeInfo).ConfigureAwait(true);
        }

        /// <summary>
        /// Notifies the changes to screen designer module
        /// </summary>
        public void NotifyChanges(ObjectModifiedEventArgs e)
        {
            // Posts the handling to the invoker's dispatcher at Background priority instead of
            // running it on the notifying thread.
            this._invalidationInvoker.Dispatcher.InvokeAsync(() =>
            {
                // Content changes take precedence: when an event carries both Content and
                // ScreenFolder types, only OnContentChange runs.
                if (e.ObjectTypes.Contains(ObjectType.Content))
                {
                    OnContentChange(e);
                    return;
                }

                if (e.ObjectTypes.Contains(ObjectType.ScreenFolder))
                {
                    OnChildrenChange(e);
                }
            }, DispatcherPriority.Background);
        }

        private void OnContentChange(ObjectModifiedEventArgs e)
        {
            // Added and deleted contents are always recorded, but updated ones only when their
            // ContentID property changed.
            var added = e.ChangeInfo.GetChanges(ChangeType.Added);
            if (added != null)
            {
                this._changedContentIds.AddRange(added.Where(c => c.ObjectType == ObjectType.Content).Select(c => c.ObjectId));
            }
            var updated = e.ChangeInfo.GetChanges(ChangeType.Updated);
            if (updated != null)
            {
                this._changedContentIds.AddRange(updated.Where(c => c.ObjectType == ObjectType.Content && c.PropertyFullNames.Contains("ContentID")).Select(c => c.ObjectId));
            }
            var deleted = e.ChangeInfo.GetChanges(ChangeType.Deleted);
            if (deleted != null)
            {
                this._changedContentIds.AddRange(deleted.Where(c => c.ObjectType == ObjectType.Content).Select(c => c.ObjectId));
            }
            // Processing is scheduled whenever the set is non-empty, which includes ids left over
            // from earlier calls that have not been processed yet.
            if (this._changedContentIds.Count > 0)
            {
                ProcessChangesDelayed();
            }
        }

        private void OnChildrenChange(ObjectModifiedEventArgs e)
        {
            // A change inside a screen counts only when that screen is itself a content, checked
            // through its navigation object's type.
            var screenId = e.ScreenUniqueId;
            if (screenId == null)
            {
                return;
            }

            var screenInfo = this._screenDesignService.GetNavigationObject(screenId.Value);
            if (screenInfo == null || screenInfo.ObjectType != ObjectType.Content)
            {
                return;
            }
            this._changedContentIds.Add(screenId.Value);
            ProcessChangesDelayed();
        }

        public void InvalidateAllContentDisplays()
        {
            // Replaces any pending ids with every content's unique id, so the next processing
            // checks each display against all contents.
            this._changedContentIds.Clear();
            this._changedContentIds.AddRange(this._screenDesignService.GetAllContentInfo().Select(c => c.UniqueId));
            ProcessChangesDelayed();
        }

        private void ProcessChangesDelayed()
        {
            this._invalidationInvoker.InvokeDelayed(ProcessChangesCore);
        }

        private void ProcessChangesCore()
        {
            // The set can already be empty if an earlier delayed call processed and cleared it.
            if (this._changedContentIds.Count == 0)
            {
                return;
            }
            try
            {
                var openedScreens = ScreenDesignContext.Instance.GetAllOpenedScreens();
                InvalidateContents(openedScreens);

            }
            finally
            {
                // Clearing in finally discards the batch even if invalidation throws, so a failing
                // batch is not retried.
                this._changedContentIds.Clear();
            }
        }

        private void InvalidateContents(IEnumerable<ScreenCanvas> openedScreens)
        {
            // Maps the changed unique ids to integer ids through their navigation objects; only
            // objects that implement IIdSupportedObjectInfo contribute. IsModified then matches a
            // display by either kind of id.
            var contentIds = this._screenDesignService.GetNavigationObjects(this._changedContentIds).Values
                .OfType<IIdSupportedObjectInfo>().Select(c => c.Id).ToHashedSet();
            foreach (var openedScreen in openedScreens)
            {
                var contentDisplays = openedScreen.ElementLookup.GetContentDisplays();
                if (contentDisplays.Count == 0)
                {
                    continue;
                }

                foreach (var visual in contentDisplays.OfType<ContentDisplayGraphicVisual>())
                {
                    // A display is invalidated when it shows a changed content directly; continue
                    // skips the nested check after such a hit.
                    if (IsModified(visual, contentIds))
                    {
                        visual.InvalidateContent();
                        continue;
                    }

                    // A change in any nested display invalidates the outer visual as a whole.
                    if (visual.NestedContentDisplays.Any(c => IsModified(c, contentIds)))
                    {
                        visual.InvalidateContent();
                    }
                }
            }
        }

        private bool IsModified(ContentDisplayGraphicVisual contentDisplay, HashSet<int> contentIds)
        {
            // A ContentId of 0 or less is treated as unset and skips the integer check; for
            // example, ContentId 5 with 5 in contentIds returns true.
            if (contentDisplay.ContentId > 0 && contentIds.Contains(contentDisplay.ContentId))
            {
                return true;
            }

            if (contentDisplay.ContentUniqueId != null && this._changedContentIds.Contains(contentDisplay.ContentUniqueId.Value))
            {
                return true;
            }
            return false;
        }
    }
}
