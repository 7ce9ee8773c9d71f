/*
 * Collects navigation info from a screen folder model and generates navigation panels from that
 * list and a set of panel indexes. It calls back a per-screen generator and reports progress
 * through a notification callback and a counter. Screens are reached through a helper that
 * validates items and runs actions by id and item type.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interfaces.Helper
{
    internal interface INavigationHelper
    {
        IList<INavigationInfo> GetNavigationInfoList(IScreenFolderModel screens);

        /// <summary>
        /// Every collaborator is passed in as an argument, including the screen folders as a
        /// dictionary keyed by int id.
        /// </summary>
        void GenerateNavigationPanels(
            IList<INavigationInfo> navigationInfoList,
            IEnumerable<IPanelIndex> panels,
            Action<IScreenModel> generator,
            IScreenServiceNavigationHelper screenServiceNavigationHelper,
            IDictionary<int, IScreenFolderModel> screenFolderlist,
            Action<int, string, string> progressNotification,
            IProgressCounter counter);
    }

    internal interface INavigationInfo
    {
        /// <summary>
        /// ChildrenInfo holds further INavigationInfo entries, so the navigation info forms a tree.
        /// </summary>
        IList<INavigationInfo> ChildrenInfo { get; }
        int Id { get; }
        string NavigationType { get; }
    }

    internal interface IPanelIndex
    {
        string FilePath { get; set; }
        int Id { get; set; }
        ScreenDesignItemType Type { get; set; }
    }

    /// <summary>
    /// Progress is counted by calls to Inc and read back through ProgressCurrent.
    /// </summary>
    internal interface IProgressCounter
    {
        void Inc();

        int ProgressCurrent { get; }
    }

    internal interface IScreenServiceNavigationHelper
    {
        bool ValidateOneItem(KeyValuePair<int, IScreenModel> item);
        void DoAction(int id, ScreenDesignItemType screenDesignItemType, Action<IScreen> action);
    }
}
