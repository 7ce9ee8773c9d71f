/*
 * Provides helpers for screen-list generation. CustomSort orders any sequence by a property path
 * given as text, building the key selector as an expression tree at runtime. Descendants collects
 * items of a chosen type from a folder tree, descending into nested folders depth-first in child
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;


using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    /// <summary>
    ///  ScreenListGeneratorのサポートクラス
    /// </summary>
    internal static class ScreenFolderModelExtensions
    {
        /// <summary>
        /// Customμソート用拡張メソッド
        /// </summary>
        /// <typeparam name="T">ソート対象Class</typeparam>
        /// <param name="source">ソート対象リスト</param>
        /// <param name="sortExpression">ソート条件</param>
        /// /// <param name="desc">ソート順(昇順:false 降順:true)</param>
        /// <returns>ソート結果</returns>
        public static IEnumerable<T> CustomSort<T>(
            this IEnumerable<T> source, string sortExpression, bool desc)
        {

            // This single parameter of type T is the root of the property chain and the only input
            // of the built lambda.
            var param = Expression.Parameter(typeof(T), string.Empty);
            try
            {
                // A path such as "Level" gives one step, while "A.B" reads property A and then B
                // from it. A name that does not exist, including an empty path, makes
                // Expression.Property throw ArgumentException.
                string[] splitProp = sortExpression.Split('.');
                MemberExpression memberExpression = null;
                Expression propertyExpression = param;

                foreach (var prop in splitProp)
                {
                    memberExpression = Expression.Property(propertyExpression, prop);
                    propertyExpression = memberExpression;
                }

                // Converting to object boxes value types such as int, so one Func<T, object> key
                // selector fits any property type.
                var sortLambda = Expression
                    .Lambda<Func<T, object>>(Expression.Convert(memberExpression, typeof(object)), param);

                if (desc)
                {
                    // Over a plain sequence, AsQueryable runs the lambda in memory. The sort is
                    // deferred until the result is enumerated.
                    return source.AsQueryable()
                                .OrderByDescending(sortLambda);
                }
                else
                {
                    // With ascending Level values -1, 1 and 0 the result is -1, 0, 1, and equal
                    // keys keep their input order.
                    return source.AsQueryable()
                                .OrderBy(sortLambda);
                }
            }
            catch (ArgumentException)
            {
                throw;
            }
        }

        /// <summary>
        /// 指定した型の子孫要素を取得
        /// </summary>
        /// <param name="source">起点</param>
        /// <typeparam name="TItem">取得する型</typeparam>
        /// <returns>起点の子孫要素</returns>
        public static IEnumerable<TItem> Descendants<TItem>(this IScreenFolderModel source) where TItem : class
        {
            var descendants = new List<TItem>();

            foreach (var child in source.Children)
            {
                // A child that is a folder is always searched recursively and never returned, even
                // if it is also a TItem.
                var childAsFolderModel = child as IScreenFolderModel;

                if (childAsFolderModel != null)
                {
                    descendants.AddRange(childAsFolderModel.Descendants<TItem>());
                    continue;
                }

                // Children that are neither folders nor TItem are skipped.
                var childAsModel = child as TItem;

                if (childAsModel != null)
                {
                    descendants.Add(childAsModel);
                    continue;
                }
            }

            return descendants;
        }
    }
}
