/*
 * Answers structural and geometric questions about a tree of graphic object view models by walking
 * Parent links and the GetAncestries and Descendants sequences. Several ancestor queries differ
 * only in what they stop on or keep: the first non-group ancestor, the outermost group, or the
 * first ancestor two objects share. GetObjectLocation gathers an object's Margin and Angle
 * properties, extra handles, size and position into one ObjectLocation, using zeros where a value
 * is absent. GetAncestriesTopLeft sums those positions over enclosing containers. No state is
 * kept, so calls may come in any order.
 */
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Models;
using System.Collections.Generic;
using System.Linq;

namespace BRASANO.MiviTia.Helpers
{
    /// <summary>
    /// GraphicObjectHelperクラス
    /// </summary>
    public static class GraphicObjectHelper
    {
        #region Methods
        /// <summary>
        /// 対象ビューモデルを検索します。
        /// </summary>
        /// <param name="screen">画面のビューモデル</param>
        /// <param name="graphicObject">配置物</param>
        /// <returns>対象のビューモデル または 該当なしで null</returns>
        public static IGraphicObjectViewModel FindViewModel(IScreenViewModel screen, IPropertyObject graphicObject)
        {
            // A null screen yields null instead of throwing. Otherwise the match uses
            // Model.Equals, so two view models sharing one model resolve to whichever Descendants
            // yields first.
            if (screen == null)
            {
                return null;
            }

            return screen.Descendants().FirstOrDefault(x => x.Model.Equals(graphicObject));
        }

        /// <summary>
        /// 祖先のグループオブジェクトを取得します。
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>最も近い祖先のグループオブジェクト または 該当なしで null</returns>
        public static IGraphicObjectViewModel GetAncestorGroupObject(this IGraphicObjectViewModel obj)
        {
            // Starts the recursive walk with no candidate. The result is the outermost object from
            // obj upward, obj included, whose Model.Type is "GroupObject", or null when none is
            // met.
            return GetAncestorGroupObject(obj, null);
        }

        /// <summary>
        /// 祖先の画面・コンテナーオブジェクトが配置されている座標を取得します。
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>座標情報</returns>
        public static TopLeft GetAncestriesTopLeft(this IGraphicObjectViewModel obj)
        {
            // Offsets accumulate into this value, which the lambda below captures. Without a
            // parent it is returned unchanged.
            TopLeft topLeft = default(TopLeft);

            if (obj?.Parent != null)
            {
                // Walks outward from the parent and stops at the first ancestor that is not a
                // container, is a screen, or sits directly on a screen. A container placed
                // directly on a screen therefore ends the walk, and its own offset is not added.
                // Each container before that point adds its TopLeft from GetObjectLocation.
                obj.Parent.GetAncestries()
                    .TakeWhile(
                        p =>
                            p.IsContainer && !(p is IScreenViewModel) &&
                            !(p.Parent is IScreenViewModel)).ForEach(
                                o =>
                                {
                                    var location = GetObjectLocation(o);
                                    topLeft.X += location.TopLeft.X;
                                    topLeft.Y += location.TopLeft.Y;
                                });
            }

            return topLeft;
        }

        /// <summary>
        /// 最も近い共通の祖先を取得します。
        /// </summary>
        /// <param name="target">オブジェクト</param>
        /// <param name="compare">比較対象のオブジェクト</param>
        /// <returns>最も近い共通の祖先 または 該当なしで null</returns>
        public static IGraphicObjectViewModel GetCommonAncestor(IGraphicObjectViewModel target, IGraphicObjectViewModel compare)
        {
            IGraphicObjectViewModel result = null;

            // A null argument on either side means there is no common ancestor.
            if (target == null || compare == null)
            {
                return result;
            }

            var ancestries1 = target.GetAncestries();
            var ancestries2 = compare.GetAncestries();

            // The first ancestor of target, in GetAncestries order, that also occurs among
            // compare's ancestors wins. Each object is filtered out of its own list, so an object
            // that contains the other is never returned as their common ancestor. The second list
            // is enumerated again for every candidate.
            foreach (var ancestry in ancestries1.Where(x => x != target))
            {
                if (ancestries2.Where(x => x != compare).Any(x => x == ancestry))
                {
                    result = ancestry;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 指定したグラフィックオブジェクトの配置位置を取得します。
        /// </summary>
        /// <param name="obj">グラフィックオブジェクト</param>
        /// <returns>配置位置を保持したオブジェクト</returns>
        public static IObjectLocation GetObjectLocation(IGraphicObjectViewModel obj)
        {
            // A null object gets an all-zero location with an empty handle list rather than null.
            // Callers such as GetAncestriesTopLeft can then add its TopLeft without checking.
            if (obj == null)
            {
                return new ObjectLocation(
                    width: 0,
                    height: 0,
                    topLeft: default(TopLeft),
                    margin: default(Margin),
                    angle: 0,
                    additionalLocations: new List<Handle>());
            }

            int? left = 0;
            int? top = 0;
            int? right = 0;
            int? bottom = 0;
            // Each side of the Margin collection is read as int?. A missing collection leaves all
            // four sides at 0. A side that is not an int becomes null and then 0 through the ??
            // below.
            var margin = obj.Model.Properties["Margin"] as IPropertyCollectionValue;
            if (margin != null)
            {
                left = margin["Left"] as int?;
                top = margin["Top"] as int?;
                right = margin["Right"] as int?;
                bottom = margin["Bottom"] as int?;
            }

            int angle = 0;
            // Angle falls back to 0 in the same way when the property is not an int.
            var angleValue = obj.Model.Properties["Angle"] as int?;
            if (angleValue != null)
            {
                angle = angleValue.Value;
            }

            var handler = obj.AdditionalHandler;
            IList<Handle> additionalHandles;
            // When there is no additional handler, a new empty list is used so the location still
            // receives a list.
            if (handler != null)
            {
                additionalHandles = handler.Handles;
            }
            else
            {
                additionalHandles = new List<Handle>();
            }

            int width = obj.ActualWidth;
            int height = obj.ActualHeight;
            var origin = new TopLeft { X = obj.x, Y = obj.y };
            var borderThickness = new Margin
            {
                Left = left ?? 0,
                Top = top ?? 0,
                Right = right ?? 0,
                Bottom = bottom ?? 0,
            };

            return new ObjectLocation(width, height, origin, borderThickness, angle, additionalHandles);
        }

        /// <summary>
        /// 最も近いコンテナーの配置物を取得します。
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>最も近いコンテナー または 該当なしで null</returns>
        public static IGraphicObjectViewModel GetRecentContainerAncestor(IGraphicObjectViewModel obj)
        {
            IGraphicObjectViewModel result = null;

            if (obj?.Parent != null)
            {
                // Returns the first ancestor, counted from the parent, that is not a group object.
                // IsContainer is not checked, so any non-group ancestor, a screen included,
                // qualifies.
                foreach (var parent in obj.Parent.GetAncestries())
                {
                    if (!parent.IsGroupObject)
                    {
                        result = parent;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 祖先のうちトップレベルのグループオブジェクトを取得します。
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>トップレベルの祖先のグループオブジェクト または 該当なしで null</returns>
        public static IGraphicObjectViewModel GetTopGroupObject(this IGraphicObjectViewModel obj)
        {
            IGraphicObjectViewModel result = null;

            // Climbs to the root and overwrites result at every group, obj included, so the
            // outermost group wins. For a group G1 inside a group G2 the answer is G2.
            while (obj != null)
            {
                if (obj.IsGroupObject)
                {
                    result = obj;
                }

                obj = obj.Parent;
            }

            return result;
        }

        /// <summary>
        /// コレクションに対して再配置状態を設定します。
        /// </summary>
        /// <param name="objects">配置物のコレクション</param>
        /// <param name="rescaling">要素の再配置を行う場合は true そうでない場合は false</param>
        public static void SetRescalingState(this IEnumerable<IGraphicObjectViewModel> objects, bool rescaling)
        {
            if (objects == null)
            {
                return;
            }

            // Only items of type IGroupObjectViewModel are started or ended. Other objects in the
            // collection are skipped, and a null collection is ignored.
            if (rescaling)
            {
                objects.OfType<IGroupObjectViewModel>().ForEach(x => x.StartRescaling());
            }
            else
            {
                objects.OfType<IGroupObjectViewModel>().ForEach(x => x.EndRescaling());
            }
        }

        #endregion

        #region Support methods

        /// <summary>
        /// The candidate is replaced each time Model.Type equals "GroupObject" and is returned once
        /// the walk reaches a null object or one without a Model. An ancestor lacking a Model
        /// therefore ends the search early. For an item in group G1 inside group G2, the candidate
        /// becomes G1, then G2, and G2 is returned.
        /// </summary>
        private static IGraphicObjectViewModel GetAncestorGroupObject(
            IGraphicObjectViewModel obj, IGraphicObjectViewModel candidateGroupObject)
        {
            if (obj == null || obj.Model == null)
            {
                return candidateGroupObject;
            }

            if (obj.Model.Type == "GroupObject")
            {
                return GetAncestorGroupObject(obj.Parent, obj);
            }
            else
            {
                return GetAncestorGroupObject(obj.Parent, candidateGroupObject);
            }
        }

        public static void CommonCoordinate(IList<int> listX1, IList<int> listX2, IList<int> listY1, IList<int> listY2,
            IDictionary<string, int> pointValues)
        {
            // For each list, keeps whichever of the minimum and maximum has the larger absolute
            // value, which is the greatest distance from zero. For {-7, 3} that is 7, and for {-5,
            // 5} it is 5. An empty list makes Min throw.
            int coordinateX1 = System.Math.Abs(listX1.Min()) > System.Math.Abs(listX1.Max()) ? System.Math.Abs(listX1.Min()) : System.Math.Abs(listX1.Max());
            int coordinateX2 = System.Math.Abs(listX2.Min()) > System.Math.Abs(listX2.Max()) ? System.Math.Abs(listX2.Min()) : System.Math.Abs(listX2.Max());
            int coordinateY1 = System.Math.Abs(listY1.Min()) > System.Math.Abs(listY1.Max()) ? System.Math.Abs(listY1.Min()) : System.Math.Abs(listY1.Max());
            int coordinateY2 = System.Math.Abs(listY2.Min()) > System.Math.Abs(listY2.Max()) ? System.Math.Abs(listY2.Min()) : System.Math.Abs(listY2.Max());

            // Dictionary.Add throws if X1, X2, Y1 or Y2 is already present, so pointValues must
            // arrive without these keys.
            pointValues.Add("X1", coordinateX1);
            pointValues.Add("X2", coordinateX2);
            pointValues.Add("Y1", coordinateY1);
            pointValues.Add("Y2", coordinateY2);
        }

        #endregion
    }
}
