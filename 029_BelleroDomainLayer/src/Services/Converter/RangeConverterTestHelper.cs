/*
 * Builds the nested dictionaries that stand for converter properties in tests. Each property is a
 * dictionary with "Name", "Type" and "Value" keys. A range entry is a list of FromData, ToData and
 * Condition items, and an else entry holds ToData alone.
 */
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Services.Converter
{
    /// <summary>
    /// Keeps no state, so one instance can build any number of independent properties.
    /// </summary>
    public class RangeConverterTestHelper
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RangeConverterTestHelper()
        {
        }

        /// <summary>
        /// Rangeプロパティの作成
        /// </summary>
        /// <param name="ranges">ListProperty</param>
        /// <returns>Dictionary</returns>
        public Dictionary<string, dynamic> CreateRangeProperty(List<object> ranges)
        {
            // The list is stored as is under "Value" with type "List"; it is not copied.
            return new Dictionary<string, dynamic>() {
                { "Name","Range" },
                {"Type", "List" },
                {"Value", ranges }
            };
        }
        /// <summary>
        /// TpTypeプロパティの作成
        /// </summary>
        /// <param name="toType">出力先の型</param>
        /// <returns></returns>
        public Dictionary<string, dynamic> CreateToTypeProperty(int toType)
        {
            // The int stored under "Value" is what the validators cast to the RangeToFields
            // enum.
            return new Dictionary<string, dynamic>() {
                { "Name","ToType" },
                {"Type", "Enum" },
                {"Value", toType }
            };
        }
        /// <summary>
        /// FromType
        /// </summary>
        /// <param name="fromType">入力元の型</param>
        /// <param name="propertyType">プロパティの型</param>
        /// <returns></returns>
        public Dictionary<string, dynamic> CreateFromTypeProperty(int fromType, string propertyType)
        {
            // Unlike CreateToTypeProperty, the "Type" text is supplied by the caller, so tests can
            // give FromType a type other than "Enum".
            return new Dictionary<string, dynamic>() {
                { "Name","FromType" },
                {"Type", propertyType },
                {"Value", fromType }
            };
        }
        /// <summary>
        /// Rangesプロパティの作成
        /// </summary>
        /// <param name="fromType">入力元のタイプ</param>
        /// <param name="toType">入力先のタイプ</param>
        /// <param name="fromValue">入力元の値</param>
        /// <param name="toValue">入力先の値</param>
        /// <param name="operatorValue">演算子</param>
        /// <returns></returns>
        public Dictionary<string, dynamic> CreateRanges(string fromType, string toType, object fromValue, object toValue, int operatorValue)
        {
            // The outer dictionary carries only "Value", with no "Name" or "Type".
            var result = new Dictionary<string, dynamic>();
            var ranges = new List<dynamic>();
            result.Add("Value", ranges);
            // Order is fixed: FromData at index 0, ToData at 1 and the condition at 2.
            ranges.Add(CreateFromData(fromType, fromValue));
            ranges.Add(CreateToData(toType, toValue));
            ranges.Add(GetOperatorData(operatorValue));

            return result;
        }

        /// <summary>
        /// ElseRangesプロパティの作成
        /// </summary>
        /// <param name="toType">入力先のタイプ</param>
        /// <param name="toValue">入力先の値</param>
        /// <returns></returns>
        public Dictionary<string, dynamic> CreateElseRanges(string toType, object toValue)
        {
            // An else range has no source value or condition, so its list holds one ToData entry.
            var result = new Dictionary<string, dynamic>();
            var ranges = new List<dynamic>();
            result.Add("Value", ranges);
            ranges.Add(CreateToData(toType, toValue));

            return result;
        }

        /// <summary>
        /// ToDataプロパティの作成
        /// </summary>
        /// <param name="toType">入力先のタイプ</param>
        /// <param name="value">入力先の値</param>
        /// <returns></returns>
        public Dictionary<string, dynamic> CreateToData(string toType, object value)
        {
            // The value is stored as given, so a test can pass a date string or a language binding
            // to reach either ToData check.
            return new Dictionary<string, dynamic>() {
                { "Name","ToData" },
                {"Type", toType },
                {"Value", value }
            };
        }
        /// <summary>
        /// FromDataプロパティの作成
        /// </summary>
        /// <param name="fromType">入力元のタイプ</param>
        /// <param name="value">入力元の値</param>
        /// <returns></returns>
        public Dictionary<string, dynamic> CreateFromData(string fromType, object value)
        {
            // Same shape as ToData, but named "FromData".
            return new Dictionary<string, dynamic>() {
                { "Name","FromData" },
                {"Type", fromType },
                {"Value", value }
            };
        }

        /// <summary>
        /// Operatorプロパティを返す
        /// </summary>
        /// <param name="operatorValue"></param>
        /// <returns></returns>
        public Dictionary<string, dynamic> GetOperatorData(int operatorValue)
        {
            // The entry is named "Condition" although the parameter is called operatorValue, and
            // the number is stored with type "Enum".
            return new Dictionary<string, dynamic>()
            {
                { "Name","Condition" },
                {"Type", "Enum" },
                {"Value", operatorValue }
            };
        }
    }

}
