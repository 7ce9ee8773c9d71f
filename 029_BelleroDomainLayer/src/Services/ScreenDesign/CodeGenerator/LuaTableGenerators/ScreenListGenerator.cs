/*
 * Produces ScreenList.lua: a require line for ScreenContentCreator, then a Lua table with a fixed
 * Screen0 entry and one entry for each panel anywhere in the folder tree. For each panel,
 * GetScreenListWithPath walks up the parent folders through Recursivecall. That walk builds a
 * dotted frame path and a depth level in the instance fields framePath and level, which are reset
 * per panel, so calls on one instance must not overlap. Entries are sorted by level ascending
 * before they go into the table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using Bellero.DomainLayer.Interface.Models.ScreenDesign;

using Bellero.DomainLayer.Models.ScreenDesign;
using PalletInfo = Bellero.DomainLayer.Models.ScreenDesign.PanelTreeModel;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    /// <summary>
    /// ScreenList.lua生成クラス
    /// </summary>
    internal class ScreenListGenerator : AbstractLuaTableGenerator
    {
        /// <summary>
        /// Each folder adds its master screen id followed by this frame name to the path.
        /// </summary>
        private const string FrameName = "F1";
        private const string MasterScreen = "MasterScreen";
        private const string Name = "Name";
        private const string ScreenContent = "ScreenContent";
        private const string ScreenContentCreator = "ScreenContentCreator";

        /// <summary>
        /// Shared with Recursivecall, and reset for each panel in GetScreenListWithPath.
        /// </summary>
        private StringBuilder framePath = new StringBuilder();
        private int level;

        protected override string GeneratorType
        {
            get { return "ScreenList"; }
        }

        /// <summary>
        /// ScreenList.lua生成
        /// </summary>
        /// <param name="source">ウィンドウ設計／モデルツリー</param>
        /// <param name="indent">インデント量</param>
        /// <returns>lua形式のScreenLイストコード</returns>
        /// <exception cref="System.ArgumentException">sourceがごの型</exception>
        public override string Generate(object source, int indent)
        {
            var folderModel = source as IScreenFolderModel;

            // Any source that is not an IScreenFolderModel, including null, is rejected with an
            // ArgumentException.
            if (folderModel == null)
            {
                throw new ArgumentException("source");
            }
            var sb = new StringBuilder();

            sb.AppendLine("local ScreenContentCreator = require 'core/Screens/ScreenContentCreator'");

            // Only PanelTreeModel items are collected, and folders are searched recursively.
            var panels = folderModel.Descendants<PalletInfo>();
            var result = this.GenerateScreenList(panels);

            // The table is always written at indent 0, whatever indent the caller passes.
            sb.AppendLine(this.CreateTable(result, 0, true));

            return sb.ToString();
        }

        /// <summary>
        /// ScreenList.lua生成
        /// </summary>
        /// <param name="panels">PanelTreeModile</param>
        /// <returns>lua形式のScreenリストコード</returns>
        private IDictionary<string, object> GenerateScreenList(IEnumerable<PalletInfo> panels)
        {
            var table = new Dictionary<string, object>();
            IDictionary<string, object> screenInfo;
            List<ScreenListOrder> screenList;
           
            // Screen0 is always present, with an empty frame path and id 0.
            screenInfo = new Dictionary<string, object>()
            {
                { Name, "Screen0" },
                { ScreenContent, new ExecuteFunctionValue(ScreenContentCreator, "", 0)}
            };

            table.Add("Screen0", screenInfo);

          
            screenList = GetScreenListWithPath(panels);
            if (screenList?.Count > 0)
            {
                // Sorting by Level ascending puts shallower panels first, and panels with the same
                // level keep their discovery order.
                foreach (var s in screenList.CustomSort("Level", false))
                {
                    // Keys come from PanelID, so two panels with the same id, or a panel with id 0
                    // clashing with Screen0, make table.Add throw.
                    string screenname = "Screen" + s.PanelID;
                    screenInfo = new Dictionary<string, object>()
                    {
                        { Name, s.PanelName },
                        { ScreenContent, new ExecuteFunctionValue(ScreenContentCreator, s.FramePath, s.PanelID)}
                    };
                    table.Add(screenname, screenInfo);
                }
            }
            return table;
        }

        /// <summary>
        /// 帳票ID、階層を含んだ帳票リスト取得
        /// </summary>
        /// <param name="panels">IEnumerable<PalletInfo></PalletInfo></param>
        /// <returns>帳票ID、親要素の帳票IDのパスを含んだ帳票リスト</returns>
        private List<ScreenListOrder> GetScreenListWithPath(IEnumerable<PalletInfo> panels)
        {
            var screenList = new List<ScreenListOrder>();
            ScreenFolderModel s = null;
            bool isMaster = false;
            foreach (var p in panels)
            {
                framePath = new StringBuilder();
                // Starting at -1 means a panel whose path passes through one non-master folder
                // gets level 0.
                level = -1;
                s = p.UniverseParent as ScreenFolderModel;

                // For a master screen panel its own parent folder is left out of the path, though
                // folders above it are still included.
                isMaster = p.Type == MasterScreen;

                Recursivecall(s, isMaster);

                screenList.Add(new ScreenListOrder()
                {
                    FramePath = framePath.ToString().Trim(new char[] { ' ', '.' }),
                    IsMaster = isMaster,
                    Level = level,
                    PanelID = p.PanelId,
                    PanelName = isMaster ? s?.Name ?? string.Empty : p.PanelName
                });
            }
            return screenList;
        }
        /// <summary>
        /// フォルダーのパスを作る
        /// </summary>
        /// <param name="s">フォルダーモデル</param>
        /// <param name="isMaster">マスター画面か</param>
        private void Recursivecall(ScreenFolderModel s, bool isMaster)
        {
            // Recursion stops at a null parent or one that is not a ScreenFolderModel.
            if (s != null)
            {
                if (!isMaster)
                {
                    // Inserting at position 0 puts outer folders before inner ones, and a folder
                    // without a master screen contributes id 0.
                    framePath.Insert(0, string.Format(CultureInfo.InvariantCulture,"{0}.{1}.", s.MasterScreen == null ? 0 : s.MasterScreen.Id, FrameName));
                    level++;
                }
                // Passing false here means only the first folder of a master screen is skipped.
                Recursivecall(s.UniverseParent as ScreenFolderModel, false);
            }
        }
    }
}
