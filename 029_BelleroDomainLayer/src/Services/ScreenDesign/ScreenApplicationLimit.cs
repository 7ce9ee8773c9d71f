/*
 * Enforces configured application limits on screen design by walking a screen's object tree and
 * comparing the counts with the limits from IApplicationLimits. The recursive GetTotalObjectsCount
 * tallies non-system objects, popups and file managers; CanAddObject and CanAddScreen add a
 * requested amount to the current totals and test it against the limits. When a limit is hit, the
 * caller can pass the result to CreateScreenObjectMaxInfo or call CreateScreenMaxInfoMessage to
 * show a localized message carrying the limit value.
 */
using System;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.Infrastructure.Constants;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using WPFLocalizeExtension.Extensions;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    public class ScreenApplicationLimit : IScreenApplicationLimit, IScreenObjectLimit
    {
        /// <summary>
        /// Source of every limit value read in this class, including the two image limits passed
        /// straight through.
        /// </summary>
        private readonly IApplicationLimits _applicationLimit;
        private readonly ApplicationLimitMessageService _applicationLimitMessageService;
        /// <summary>
        /// Supplies the screen and popup totals that CanAddScreen checks against the screen limit.
        /// </summary>
        private readonly IScreenService _screenService;

        #region cTor

        public ScreenApplicationLimit(IApplicationLimits applicationLimit, IScreenService screenService, ApplicationLimitMessageService applicationLimitMessageService)
        {
            _screenService = screenService;
            _applicationLimit = applicationLimit;
            _applicationLimitMessageService = applicationLimitMessageService;
        }

        #endregion cTor


        #region object counting

        /// <summary>
        /// Counts all object of a screen, with recursion in popups and containers
        /// </summary>
        /// <param name="propObject"></param>
        /// <param name="objectCount"></param>
        /// <param name="popupCount"></param>
        /// <param name="fileManagerCount"></param>
        public void GetTotalObjectsCount(IPropertyObject propObject, ref int objectCount, ref int popupCount, ref int fileManagerCount)
        {
            // The node itself counts as a popup or file manager by type alone, whether it is a
            // system object or not. Its PropertyObjects must not be null, because the loop below
            // enumerates it without a check.
            if (IsPopup(propObject.Type))
            {
                popupCount++;
            }
            if (IsFileManagerType(propObject.Type))
            {
                fileManagerCount++;
            }

            foreach (var child in propObject.PropertyObjects)
            {
                var hasChildren = child.PropertyObjects != null && child.PropertyObjects.Any();
                // The `as` cast yields null for objects that don't implement ISystemProperties,
                // and null is not equal to false, so such objects are never counted. Only explicit
                // non-system objects raise objectCount.
                if ((child as ISystemProperties)?.IsSystem == false)
                {
                    objectCount++;
                    // A popup or file manager without children is counted here only when it is
                    // non-system. A system leaf of either type is not counted at all.
                    if (!hasChildren && IsPopup(child.Type))
                    {
                        popupCount++;
                    }
                    if (!hasChildren && IsFileManagerType(child.Type))
                    {
                        fileManagerCount++;
                    }
                }
                // A child with children is always entered, even if it is a system object, so its
                // non-system descendants are still counted.
                if (hasChildren)
                {
                    // The recursive call runs the popup and file-manager checks at its top on this
                    // child, so the loop above leaves them to it.
                    GetTotalObjectsCount(child, ref objectCount, ref popupCount, ref fileManagerCount);
                }
            }
        }

        /// <summary>
        /// Each of these wrappers runs a full traversal from fresh zeroed counters and keeps just
        /// one of the three totals, so asking for all three walks the tree three times.
        /// </summary>
        public int GetTotalObjectsCount(IPropertyObject propObject)
        {
            var objectCount = 0;
            var popupCount = 0;
            var fileManagerCount = 0;
            GetTotalObjectsCount(propObject, ref objectCount, ref popupCount, ref fileManagerCount);
            return objectCount;
        }

        public int GetTotalPopupCount(IPropertyObject propObject)
        {
            var objectCount = 0;
            var popupCount = 0;
            var fileManagerCount = 0;
            GetTotalObjectsCount(propObject, ref objectCount, ref popupCount, ref fileManagerCount);
            return popupCount;
        }

        public int GetTotalFileManagerCount(IPropertyObject propObject)
        {
            var objectCount = 0;
            var popupCount = 0;
            var fileManagerCount = 0;
            GetTotalObjectsCount(propObject, ref objectCount, ref popupCount, ref fileManagerCount);
            return fileManagerCount;
        }

        public bool IsPopup(string type)
        {
            // The test uses exact, case-sensitive string equality, and both slide and plain
            // content displays count against the popup limit.
            return type == "SlideContentDisplay" || type == "ContentDisplay";
        }

        public bool IsFileManagerType(string type)
        {
            return type == "FileManager";
        }

        #endregion object counting


        #region IApplication limit interface

        /// <summary>
        /// Checks run in a fixed order: popups, then objects, then file managers. Only the first
        /// limit exceeded is reported. Each test uses strict greater-than, so reaching a limit
        /// exactly is allowed. For example, with a popup limit of 5 and 4 existing, adding 1 gives
        /// 5 and passes, while adding 2 gives 6 and returns Popup.
        /// </summary>
        public ScreenObjectLimitResult CanAddObject(int count, int currentPopupCount, IScreen screen, int fileManagerCount)
        {
            int currentObjectCount = 0, currentCurrentPopupCount = 0, currentFileManagerCount = 0;
            // The screen is walked as an IPropertyObject, and its counts are added to the incoming
            // amounts below.
            GetTotalObjectsCount(screen, ref currentObjectCount, ref currentCurrentPopupCount, ref currentFileManagerCount);
            //subtract the root object
            currentObjectCount--;
            
            if (currentPopupCount + currentCurrentPopupCount > _applicationLimit.Popups)
            {
                return ScreenObjectLimitResult.Popup;
            }

            if (count + currentObjectCount > _applicationLimit.ObjectPerScreen)
            {
                return ScreenObjectLimitResult.ScreenObject;
            }

            if (fileManagerCount + currentFileManagerCount > _applicationLimit.FileManager)
            {
                return ScreenObjectLimitResult.FileManager;
            }

            return ScreenObjectLimitResult.None;
        }

        public bool CanAddScreen(int count)
        {
            // Regular screens, slideshow screens, popups and slideshow popups all share the one
            // screen limit. For example, with 8 existing and a limit of 10, adding 2 is allowed,
            // while adding 3 returns false.
            var screenCount = _screenService.GetTotalNumberOfBy(ScreenDesignItemType.Screen, ScreenDesignItemType.SlideshowScreen)
                + _screenService.GetTotalNumberOfBy(ScreenDesignItemType.Popup, ScreenDesignItemType.SlideshowPopup);

            if (count + screenCount > _applicationLimit.Screens)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A None result shows nothing. Each other result loads a localized format string and fills
        /// in the matching limit with invariant culture.
        /// </summary>
        public void CreateScreenObjectMaxInfo(ScreenObjectLimitResult result)
        {
            if (result == ScreenObjectLimitResult.ScreenObject)
            {
                string messageFormat = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_SCREEN_OBJECT");
                string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, messageFormat, _applicationLimit.ObjectPerScreen);
                _applicationLimitMessageService.ShowMessage(message);
            }
            if (result == ScreenObjectLimitResult.Popup)
            {
                string messageFormat = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_CONTENT");
                string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, messageFormat, _applicationLimit.Popups);
                _applicationLimitMessageService.ShowMessage(message);
            }
            if (result == ScreenObjectLimitResult.FileManager)
            {
                string messageFormat = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "FileManager_LIMIT");
                string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, messageFormat, _applicationLimit.FileManager);
                _applicationLimitMessageService.ShowMessage(message);
            }
            
        }

        /// <summary>
        /// Always shows the message, with no check of the current screen count.
        /// </summary>
        public void CreateScreenMaxInfoMessage()
        {
            string messageFormat = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_SCREEN");
            string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, messageFormat, _applicationLimit.Screens);
            _applicationLimitMessageService.ShowMessage(message);
        }

        public int WindowsImageLimit
        {
            get { return _applicationLimit.WindowsImageLimit; }
        }

        public int LinuxImageLimit
        {
            get { return _applicationLimit.LinuxImageLimit; }
        }

        #endregion IApplication limit interface


    }
}
