/*
 * Checks whether adding, importing or pasting logging groups and logging variables would go past
 * the limits held in IApplicationLimits, and shows the matching localized limit messages. Current
 * counts come from ILoggingService: the number of groups, or a group's LoggingRecordCount found by
 * ID or name. The import and paste checks tally the incoming items per group ID in a dictionary
 * through AddCountMap. Each tallied group is then checked in turn, and the first group over its
 * limit makes the result false. The Create…Info methods only build a message and pass it to
 * ApplicationLimitMessageService; they do not test any limit themselves.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.Infrastructure.Constants;
using WPFLocalizeExtension.Extensions;

namespace Bellero.DomainLayer.Services.DataLogging.ApplicationLimit
{
	/// <summary>
	/// データロギング機能の使用制限の処理をまとめたファイルです。
	/// </summary>
	public class DataLoggingApplicationLimit : IDataLoggingApplicationLimit
	{
		/// <summary>
		/// 表示するメッセージを生成するサービスの宣言
		/// </summary>
		private readonly ApplicationLimitMessageService _applicationLimitMessageService;

		/// <summary>
		/// データロギングを担当するサービスの宣言
		/// </summary>
		private readonly ILoggingService _service;

		/// <summary>
		/// MVPファイルの設定を格納したクラスの宣言
		/// </summary>
		private IApplicationLimits _applicationLimits;

		/// <summary>
		/// ロギンググループをインポートする際に取得する列のラベル
		/// </summary>
		private static string loggingGroupName = "LoggingGroupName";

		/// <summary>
		/// コンストラクタ。
		/// <para>作成時にサービスとMVPファイルの設定情報、表示するメッセージを作成するサービスを登録します。</para>
		/// </summary>
		/// <param name="service">データロギングを担当するサービス</param>
		/// <param name="applicationLimits">MVPファイルの設定情報</param>
		/// <param name="applicationLimitMessageService">表示するメッセージを作成するサービス</param>
		public DataLoggingApplicationLimit(ILoggingService service, IApplicationLimits applicationLimits, ApplicationLimitMessageService applicationLimitMessageService)
		{
			_service = service;
			_applicationLimits = applicationLimits;
			_applicationLimitMessageService = applicationLimitMessageService;
		}


		/// <summary>
		/// ロギンググループを追加できるかを判定する処理を呼び出します。
		/// </summary>
		/// <param name="count">追加するロギンググループの数</param>
		/// <returns>ロギンググループを追加できるかどうか。</returns>
		public bool CanAddLoggingGroup(int count)
		{
			// The existing group count plus the requested count may equal the limit but not pass
			// it. With a limit of 10 and 8 existing groups, adding 2 returns true and adding 3
			// returns false.
			return _service.GetLoggingGroups().Count() + count <= _applicationLimits.LoggingGroup;
		}


		/// <summary>
		/// ロギング変数を追加できるかを判定します。
		/// </summary>
		/// <param name="groupId">ロギンググループのID</param>
		/// <param name="count">追加するロギング変数の数</param>
		/// <returns>ロギング変数を追加できるかどうか</returns>
		public bool CanAddLoggingRecord(int groupId, int count)
		{
			// Expects groupId to resolve to a group, because the result is used without a null
			// check. The group's current variable count plus the new count is compared against the
			// per-group limit, and equality is allowed.
			return _service.FindLoggingGroupByID(groupId).LoggingRecordCount + count <= _applicationLimits.VariablePerLoggingGroup;
		}


		/// <summary>
		/// ロギンググループやロギング変数のインポート中において機能上限を超過していないかを判定します。
		/// </summary>
		/// <param name="importRows">インポートするファイルの行ごとのリスト</param>
		/// <param name="importMap">列のインデックスと行のラベルの対応表</param>
		/// <param name="importHeaderIndex">「SignalVariableName」と「LoggingGroupName」の列ラベルがある行のインデックス</param>
		/// <param name="delimiter">インポートする作成したファイルで使用したデリミタ</param>
		/// <param name="isReplace">「変数を上書きします」が選択されているかどうか</param>
		/// <returns>インポート開始時に機能制限を超えているのか判定した結果</returns>
		public bool CanImport(List<string> importRows, Dictionary<int, string> importMap, int importHeaderIndex, char delimiter, bool isReplace)
		{
			// Maps each group ID to the number of import rows that name that group.
			var countMap = new Dictionary<int, int>();

			// Only rows after the header row are read, so the header and anything above it are
			// never counted.
			for (var i = importHeaderIndex + 1; i < importRows.Count; i++)
			{
				var properties = importRows[i].Split(delimiter);

				foreach (var pair in importMap)
				{
					// Only the column labelled LoggingGroupName is used. If a row has too few
					// fields to reach that column index, the row is skipped rather than read out
					// of range.
					if (pair.Value == loggingGroupName && pair.Key < properties.Length)
					{
						AddCountMap(_service.FindLoggingGroupByName(properties[pair.Key]), countMap);
					}
				}
			}

			// Without replace, the imported rows are added to the group's existing variables. With
			// replace, only the imported count is compared with the limit. Example: with a limit
			// of 100, a group holding 60 and 50 imported rows fails without replace and passes
			// with it.
			foreach (var pair in countMap)
			{
				if (!isReplace)
				{
					if (!CanAddLoggingRecord(pair.Key, pair.Value))
					{
						return false;
					}
				}
				else
				{
					if (pair.Value > _applicationLimits.VariablePerLoggingGroup)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// ロギングが貼り付け可能か確認する
		/// </summary>
		/// <param name="loggingGroup">選択対象のロギンググループ</param>
		/// <param name="deserializedProperties">貼り付けるロギングのロギンググループ</param>
		/// <returns>貼り付け可能か</returns>
		public bool CanPasteLoggingRecord(ILoggingGroup loggingGroup, IList<object> deserializedProperties)
		{

			// When a target group is given, every pasted item counts against that single group,
			// whatever group it came from.
			if (loggingGroup != null)
			{
				return CanAddLoggingRecord(loggingGroup.Id, deserializedProperties.Count);
			}
			var countMap = new Dictionary<int, int>();

			foreach (var deserializedProperty in deserializedProperties)
			{
				// An item that is not a Dictionary<string, object>, or whose LoggingGroupId does
				// not parse, keeps id 0. It is then counted only if a group with ID 0 is found.
				var property = deserializedProperty as Dictionary<string, object>;
				var id = 0;
				if (property != null)
				{
					int.TryParse(property["LoggingGroupId"].ToString(), out id);
				}
				AddCountMap(_service.FindLoggingGroupByID(id), countMap);
			}

			foreach (var pair in countMap)
			{
				if (!CanAddLoggingRecord(pair.Key, pair.Value))
				{
					return false;
				}
			}

			return true;
		}
		

		/// <summary>
		/// ロギンググループをインポートするときのメッセージを表示します。
		/// </summary>
		public void CreateLoggingGroupImportInfo()
		{
			var message = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_LOGGING_IMPORT");
			_applicationLimitMessageService.ShowMessage(message);
		}


		/// <summary>
		/// ロギンググループの最大作成可能数を超えた際にメッセージを表示します。
		/// </summary>
		public void CreateLoggingGroupMaxLimitInfo()
		{
			// The group limit is passed as the format argument so the localized text can show the
			// maximum.
			var message = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_LOGGING_GROUP"), _applicationLimits.LoggingGroup);
			_applicationLimitMessageService.ShowMessage(message);
		}


		/// <summary>
		/// ロギンググループにロギング変数を登録する際に最大作成可能数を超えた際にメッセージを表示します。
		/// </summary>
		public void CreateLoggingRecordMaxLimitInfo()
		{
			// Uses the per-group variable limit in the same way as the group-limit message above.
			var message = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_LOGGING_RECORD"), _applicationLimits.VariablePerLoggingGroup);
			_applicationLimitMessageService.ShowMessage(message);
		}


		/// <summary>
		/// ロギング変数とロギン件数を対応づける処理
		/// </summary>
		/// <param name="group">ロギンググループ</param>
		/// <param name="countMap">ロギングとロギング件数の対応を管理するマップ</param>
		private static void AddCountMap(ILoggingGroup group, IDictionary<int, int> countMap)
		{
			// A null group is ignored, so import names or paste IDs that match no existing group
			// add nothing to the tally.
			if (group != null)
			{
				if (countMap.ContainsKey(group.Id))
				{
					countMap[group.Id] += 1;
				}
				else
				{
					countMap.Add(group.Id, 1);
				}
			}
		}
	}
}
