/*
 * Holds a fixed table that maps a property name to a validator, which GetValidationFunction looks
 * up. Each validator parses the given count to an int and reads a logging service from the
 * "Service" entry of the parameters. It compares the count with a maximum obtained from that
 * service and returns a list of ErrorIdentifier values, which is empty when the count is within
 * the limit. The service is read through the shared ErrorIdentifiers helper. When that helper
 * yields no service, every validator returns an empty list without checking anything.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.DataLogging;

namespace Bellero.DomainLayer.Services.DataLogging
{
	/// <summary>
	/// 表示ロギングの検証をします。
	/// </summary>
	public class LoggingServiceValidator
	{
		static LoggingServiceValidator()
		{
			// The static constructor runs before any static member is used, so the table is filled
			// before the first GetValidationFunction call.
			SetValidationFunctions();
		}


		/// <summary>
		/// 検証関数を保存しておく辞書。キーがプロパティ名で、値が処理。
		/// </summary>
		private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;


		/// <summary>
		/// 各検証処理を初期化します。
		/// </summary>
		private static void SetValidationFunctions()
		{
			// Holds three entries. The keys use the default ordinal, case-sensitive string
			// comparison.
			validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
			validationFunctions.Add("LoggingCount", ValidateLoggingCount);
			validationFunctions.Add("LoggingRecordCount", ValidateLoggingRecordCount);
			validationFunctions.Add("TargetLoggingRecordCount", ValidateTargetLogggingRecordCount);
		}


		/// <summary>
		/// 検証時に値をparametersを使用して作成します。
		/// </summary>
		/// <param name="count">検証する数値。</param>
		/// <param name="parameters">ロギングサービスを格納した辞書</param>
		/// <param name="loggingService">ロギングサービス</param>
		/// <param name="loggingCount">検証する数値</param>
		/// <returns>エラー識別子を格納したリスト</returns>
		private static List<ErrorIdentifier> ErrorIdentifiers(object count, IReadOnlyDictionary<string, object> parameters, out ILoggingService loggingService, out int loggingCount)
		{
			List<ErrorIdentifier> errorIdentifiers = new List<ErrorIdentifier>();
			// The validators skip their checks when loggingService comes back null.
			parameters.TryGetValue("Service", out loggingService);
			// The count is first converted to an invariant-culture string and then parsed. For
			// example, 12 or "12" gives 12. A null, non-numeric or decimal value such as 12.5
			// fails to parse and leaves loggingCount at 0.
			int.TryParse(Convert.ToString(count, CultureInfo.InvariantCulture), out loggingCount);
			return errorIdentifiers;
		}

		/// <summary>
		/// ロギンググループの数を検証します。
		/// </summary>
		/// <param name="count">ロギンググループの数。</param>
		/// <param name="parameters">必要な情報を格納した辞書</param>
		/// <returns>エラー識別子のリスト</returns>
		private static IEnumerable<ErrorIdentifier> ValidateLoggingCount(object count, IReadOnlyDictionary<string, object> parameters)
		{
			ILoggingService loggingService;
			int loggingCount;
			var identifiers = ErrorIdentifiers(count, parameters, out loggingService, out loggingCount);

			if (loggingService != null)
			{
				var maximumLoggingCount = loggingService.GetMaximumLoggingCount();

				// The check uses strict less-than, so a count equal to the maximum passes. With a
				// maximum of 10, a count of 11 adds an Error that carries 10 for the message.
				if (maximumLoggingCount < loggingCount)
				{
					identifiers.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MAX_LOGGINGCOUNT",
						maximumLoggingCount));
				}
			}

			return identifiers;
		}


		/// <summary>
		/// ロギンググループに登録できるロギング変数の数の検証を検証します。
		/// </summary>
		/// <param name="count">ロギンググループに登録できるロギング変数の数</param>
		/// <param name="parameters">必要な情報を格納した辞書</param>
		/// <returns>エラー識別子のリスト</returns>
		private static IEnumerable<ErrorIdentifier> ValidateLoggingRecordCount(object count, IReadOnlyDictionary<string, object> parameters)
		{
			ILoggingService loggingService;
			int loggingCount;
			var identifiers = ErrorIdentifiers(count, parameters, out loggingService, out loggingCount);

			if (loggingService != null)
			{
				var maximumLoggingRecordCount = loggingService.GetMaximumLoggingRecordCount();

				// Follows the same rule as the group count, but compares against the service's
				// maximum number of logging records.
				if (maximumLoggingRecordCount < loggingCount)
				{
					identifiers.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MAX_LOGGINGRECORDCOUNT",
						maximumLoggingRecordCount));
				}
			}

			return identifiers;
		}


		/// <summary>
		/// ロギンググループ情報を格納するファイルのサイズを検証します。
		/// </summary>
		/// <param name="count">ロギンググループ情報を格納するファイルのサイズ</param>
		/// <param name="parameters">必要な情報を格納した辞書</param>
		/// <returns>エラー識別子のリスト</returns>
		private static IEnumerable<ErrorIdentifier> ValidateTargetLogggingRecordCount(object count, IReadOnlyDictionary<string, object> parameters)
		{
			ILoggingService loggingService;
			int loggingCount;
			var identifiers = ErrorIdentifiers(count, parameters, out loggingService, out loggingCount);

			if (loggingService != null)
			{
				var maximumTargetLoggingRecordCount = loggingService.GetMaximumTargetLoggingRecordCount();
				// maximumTargetLoggingRecordCount == 0は制限情報を取得できなかった場合。
				if (maximumTargetLoggingRecordCount != 0 && maximumTargetLoggingRecordCount < loggingCount)
				{
					// Reported at Warning level rather than Error, unlike the other two
					// validators.
					identifiers.Add(new ErrorIdentifier(ErrorLevels.Warning, "WARNING_MAX_TARGETLOGGINGRECORDCOUNT", maximumTargetLoggingRecordCount));
				}
			}

			return identifiers;
		}


		/// <summary>
		/// プロパティ名から検証処理を取得します。
		/// </summary>
		/// <param name="propertyName">検証するプロパティの名称</param>
		/// <returns>プロパティ名から取得した検証処理</returns>
		public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
		{
			Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> function;
			// An unregistered property name leaves function null, so callers must check the result
			// before invoking it.
			validationFunctions.TryGetValue(propertyName, out function);
			return function;
		}
	}
}
