/*
 * Represents one script action that drives a BlockTrend screen object: it holds a trend object
 * name, one of the ClearDraw, Clear or Draw operations, and a set of channels, and writes them as
 * a call such as BlockTrend(Trend1, ClearDraw, [1,3]);. The token is built either from a parsed
 * expression statement, whose argument nodes are read back into properties, or from a saved
 * dictionary whose "Operation" and "Channels" keys match what GetSaveDictionaryInternal writes.
 * Channels are kept as a comma-joined list of display names such as "Channel1,Channel3". They are
 * turned into numeric script form on output and back into names on parse. The channels on offer
 * depend on the selected trend, so changing the trend clears the channel selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Real Trend x Plotter 제어를 위한 Operator Class
    /// </summary>
    public sealed class BlockTrendOperatorToken : ScreenObjectSelectActionToken
    {
        #region private member
        private BlockTrendOperations selectedOperation;

        private string selectedChannels = String.Empty;
        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="node"></param>
        /// <exception cref="System.ArgumentException"></exception>
        public BlockTrendOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // Only expression statement nodes are accepted; any other node raises
            // ArgumentException, after the base constructor has already run.
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            // rootObject must be set before the child is parsed, because the trend lookup and the
            // Channels list both search from it.
            rootObject = node.RootNode;

            if (node.Children.Count > 0)
            {
                // The first child holds the call; UpdatePropertiesFromNode returns early when it
                // has fewer than two children, leaving the defaults in place.
                var childNode = node.Children.First().As<ScriptNode>();
                UpdatePropertiesFromNode(childNode);
            }

            Type = TokenTypes.BlockTrendOperator;
        }

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="data"></param>
        /// <param name="root"></param>
        public BlockTrendOperatorToken(TokenNode parentNode, IDictionary<string, object> data, IPropertyObject root)
            : base(parentNode, data, root)
        {
            object value = string.Empty;
            // A missing key leaves the default; a value that is not a string becomes null, and
            // GetSelectedOperationFromString maps null to ClearDraw.
            if (data.TryGetValue("Operation", out value))
            {
                var op = value as string;
                SelectedOperation = GetSelectedOperationFromString(op);
            }

            // The string is taken as-is, in the same comma-joined display-name form that
            // GetSaveDictionaryInternal writes.
            if (data.TryGetValue("Channels", out value))
            {
                string ch = value as string;
                SelectedChannels = ch;
            }
            Type = TokenTypes.BlockTrendOperator;
        }

        #region public property
        /// <summary>
        /// 선택 가능한 Channel 목록
        /// </summary>
        public IList<string> Channels
        {
            get
            {
                // "All Channels" is always first, followed by one name per entry in the selected
                // trend's channel list; with no matching trend only "All Channels" is returned.
                // Example: a trend with three channels gives All Channels, Channel1, Channel2,
                // Channel3.
                var channelNames = new List<string>() {"All Channels"};
                for (int i = 1; i <= NumOfChannels; i++)
                {
                    var channelStr = "Channel" + i.ToString(CultureInfo.InvariantCulture);
                    channelNames.Add(channelStr);
                }
                return channelNames;
            }
        }

        /// <summary>
        /// 로컬 변수 사용여부 결정 property
        /// </summary>
        public override bool IsLocalOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 연산에 포함될 오브젝트 목록
        /// </summary>
        public override IEnumerable<IPropertyObject> Objects
        {
            get
            {
                // Searches the whole tree under the root, including the root itself, for objects
                // whose Blockly target type is exactly "BlockTrend" (ordinal, case-sensitive);
                // with no root an empty read-only collection is returned instead of null.
                return rootObject?.DescendantsAndSelf().Where(
                    x => string.Equals(x.GetSettings().GetBlocklyTargetObjectType(),
                    "BlockTrend",
                    StringComparison.Ordinal)) ??
                        new ReadOnlyCollection<IPropertyObject>(new List<IPropertyObject>());
            }
        }

        /// <summary>
        /// Operation 연산할 Channel 목록
        /// </summary>
        public string SelectedChannels
        {
            get
            {
                return this.selectedChannels;
            }
            set
            {
                this.SetProperty(ref this.selectedChannels, value);
            }
        }

        /// <summary>
        /// Trend 선택
        /// </summary>
        public override string SelectedObjectName
        {
            get
            {
                return base.SelectedObjectName;
            }
            set
            {
                // Only a real change of trend clears the channels, because the old names may not
                // exist on the new trend; Channels is then announced again so that bound lists
                // reload.
                if (this.SetProperty(ref this.selectedObjectName, value))
                {
                    this.SetProperty(ref this.selectedChannels, string.Empty, "SelectedChannels", true);
                    this.OnPropertyChanged("Channels");
                }
            }
        }

        /// <summary>
        /// 연산 타입
        /// </summary>
        public BlockTrendOperations SelectedOperation
        {
            get
            {
                return this.selectedOperation;
            }
            set
            {
                this.SetProperty(ref this.selectedOperation, value);
            }
        }
        #endregion
        #region protected property

        /// <summary>
        /// Undo를 무시할 원소들 override
        /// </summary>
        protected override IReadOnlyList<string> IgnoredUndoablePropertyNames
        {
            get
            {
                // Channels is recomputed from the selected trend on every read, so it is left out
                // of undo.
                return new List<string>() { "Channels" };
            }
        }
        #endregion

        #region private property
        /// <summary>
        /// Channel 갯수
        /// </summary>
        private int NumOfChannels
        {
            get
            {
                // Counts the entries of the trend's "Channels" property; no selected trend, or a
                // value that is not a ListValue, gives 0.
                return (selectedBlockTrend?.Properties["Channels"] as ListValue)?.Count ?? 0;
            }
        }

        /// <summary>
        /// 선택된 Trend 오브젝트
        /// </summary>
        private IPropertyObject selectedBlockTrend
        {
            get
            {
                // Returns the first BlockTrend object whose name equals the selected name, or null
                // when none matches.
                return (Objects?.FirstOrDefault(x => x.Name == selectedObjectName));
            }
        }
        #endregion

        #region public method
        /// <summary>
        /// 디폴트 토큰 생성
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        public static IToken CreateDefault(TokenNode parentNode, IPropertyObject root)
        {
            BlockTrendOperatorToken token = new BlockTrendOperatorToken(parentNode, new Dictionary<string, object>(), root);
            // Picks the first BlockTrend object under the root, or null when there is none; the
            // setter also clears SelectedChannels.
            token.SelectedObjectName = token.Objects?.FirstOrDefault()?.Name;
            // This is the same operation that GetSelectedOperationFromString falls back to.
            token.SelectedOperation = BlockTrendOperations.ClearDraw;

            return token;
        }

        /// <summary>
        /// 연산 스크립트 반환
        /// </summary>
        /// <returns></returns>
        public override string ToScript()
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("BlockTrend");
            strBuilder.Append("(");
            // The name is written unquoted; a null name leaves this argument empty.
            strBuilder.Append(SelectedObjectName);
            strBuilder.Append(", ");
            // The enum member name is written here (e.g. ClearDraw), as in the save dictionary
            // uses the short names such as "ClearDraw".
            strBuilder.Append(SelectedOperation);
            strBuilder.Append(", ");
            // Example: "Channel1,Channel3" becomes "[1,3]", and any selection that contains "All
            // Channels" becomes "[-1]".
            strBuilder.Append(GetScriptStringFromSelectedChannels(SelectedChannels));
            strBuilder.Append(");\n");

            return strBuilder.ToString();
        }
        #endregion

        #region protected method
        /// <summary>
        /// 복사 메서드
        /// </summary>
        /// <returns></returns>
        protected override IToken CloneInternal()
        {
            UnsubscribeEvents();
            // The copy goes through the dictionary constructor with the same root, so its
            // operation and channels come from the "Operation" and "Channels" keys in
            // GetCloneDictionary; UnsubscribeEvents runs on this instance first.
            return new BlockTrendOperatorToken(ParentNode, GetCloneDictionary(), this.rootObject);
        }

        /// <summary>
        /// 저장용 Dictionary 반환
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="needValidationID"></param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // The dictionary constructor reads these keys back; Operation is saved as text through
            // GetStringFromSelectedOperation.
            dictionary.Add("Type", "BlockTrend");
            dictionary.Add("Operation", GetStringFromSelectedOperation(SelectedOperation));
            dictionary.Add("Channels", SelectedChannels);
        }
        #endregion

        #region private method
        /// <summary>
        /// Channels 목록 Create
        /// </summary>
        /// <param name="channels"></param>
        /// <returns></returns>
        private static string CreateChannelsStringFromList(IEnumerable<string> channels)
        {
            var builder = new StringBuilder();
            // Appends a comma after each entry, then removes the last one, so ["1","3"] gives
            // "1,3" and empty input gives an empty string.
            foreach (var channel in channels)
            {
                builder.Append(channel);
                builder.Append(",");
            }

            if (builder.Length > 0)
            {
                return builder.ToString().Remove(builder.Length - 1, 1);
            }

            return builder.ToString();
        }

        /// <summary>
        /// selectedChannels 스크립트 문자열 반환
        /// </summary>
        /// <param name="channels"></param>
        /// <returns></returns>
        private static string GetScriptStringFromSelectedChannels(string channels)
        {
            // An empty selection splits into one empty entry, which the filter below drops, so the
            // result is "[]".
            var samples = channels.Split(',');

            IEnumerable<string> tempSelChannels;

            // A single "All Channels" entry anywhere overrides every other channel and becomes -1
            // in the script.
            if (samples.FirstOrDefault(x => x == "All Channels") != null)
            {
                tempSelChannels = new List<string>() { "-1" };
            }
            else
            {
                // Entries that do not start with "Channel" are dropped; "Channel12" becomes "12".
                tempSelChannels = 
                    samples.Where(x => x.StartsWith("Channel", StringComparison.OrdinalIgnoreCase)).
                    Select(x => x.Replace("Channel", ""));
            }

            var scriptStr = "[" + CreateChannelsStringFromList(tempSelChannels) + "]";

            return scriptStr;
        }

        /// <summary>
        /// Operation 타입 get
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        private static BlockTrendOperations GetSelectedOperationFromString(string operation)
        {
            // Null or unknown text falls back to ClearDraw, so loading never fails on this field.
            switch (operation)
            {
                case "ClearDraw":
                    return BlockTrendOperations.ClearDraw;
                case "Clear":
                    return BlockTrendOperations.Clear;
                case "Draw":
                    return BlockTrendOperations.Draw;
                default:
                    return BlockTrendOperations.ClearDraw;
            }
        }

        /// <summary>
        /// Operation 타입 - string
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        private static string GetStringFromSelectedOperation(BlockTrendOperations operation)
        {
            switch (operation)
            {
                // default shares the ClearDraw branch, so any value outside the three named
                // members is saved as "ClearDraw".
                default:
                case BlockTrendOperations.ClearDraw:
                    return "ClearDraw";
                case BlockTrendOperations.Clear:
                    return "Clear";
                case BlockTrendOperations.Draw:
                    return "Draw";
            }
        }

        /// <summary>
        /// Holds the channel names produced by the last call to
        /// GetSelectedChannelsFromtScriptString; code outside the class can also read it.
        /// </summary>
        public IEnumerable<string> tempChannels;

        /// <summary>
        /// selectedChannels Get
        /// </summary>
        /// <param name="channels"></param>
        /// <returns></returns>
        private string GetSelectedChannelsFromtScriptString(string channels)
        {
            // Reverses GetScriptStringFromSelectedChannels: "[1,3]" becomes "Channel1,Channel3".
            channels = channels.Replace("[", "").Replace("]", "");
            string[] samples = channels.Split(',');

            // -1 selects the whole Channels list of the current trend, so "[-1]" becomes "All
            // Channels,Channel1,…"; because that still contains "All Channels", ToScript writes
            // [-1] again.
            if (samples.FirstOrDefault(x => x == "-1") != null)
            {
                tempChannels = Channels;
            }
            else
            {
                tempChannels = samples.Select(x => "Channel" + x);
            }

            return CreateChannelsStringFromList(tempChannels);
        }

        /// <summary>
        /// 노드로부터 프로퍼티 업데이트
        /// </summary>
        /// <param name="node"></param>
        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            // The second child holds the argument list; without it every property keeps its
            // current value.
            if (node.Children.Count < 2)
            {
                return;
            }

            var paramsNode = node.Children[1].As<ScriptNode>();

            // The trend name is the first argument. It is matched by exact name against every
            // descendant of the root, not only BlockTrend objects, and becomes null when nothing
            // matches.
            var trendName = paramsNode.Children?.OfType<ScriptNode>().FirstOrDefault()?.ToString() ?? string.Empty;
            // The name must be set before the channels: its setter clears SelectedChannels and
            // changes the Channels list, which the -1 case below reads.
            this.SelectedObjectName = this.rootObject?.DescendantsAndSelf().FirstOrDefault(x => string.Equals(x.Name, trendName, StringComparison.Ordinal))?.Name;

            // Text that Enum.TryParse cannot map to a member leaves SelectedOperation unchanged; a
            // missing argument is parsed as Clear.
            string strOper = paramsNode.Children?.OfType<ScriptNode>().ElementAtOrDefault(1)?.ToString() ?? "Clear";
            BlockTrendOperations tempSelectedOper;
            if (Enum.TryParse(strOper, out tempSelectedOper))
            {
                SelectedOperation = tempSelectedOper;
            }

            // A missing third argument is treated as -1, meaning all channels.
            string strChannels = paramsNode.Children?.OfType<ScriptNode>().ElementAtOrDefault(2)?.ToString() ?? "-1";
            SelectedChannels = GetSelectedChannelsFromtScriptString(strChannels);
        }
        #endregion
    }
}
