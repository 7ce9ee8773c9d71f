/*
 * Computes alignment and even-distribution moves for graphic objects along one axis, returning a
 * PlacementTransition with Dx and Dy per moved object instead of moving anything. GetPosition and
 * GetSize pick x and ActualWidth or y and ActualHeight by orientation, and the min, max and center
 * helpers build on them. Align finds one target coordinate from the whole set and converts it per
 * object into a new near-edge position; Distribute takes positions from GetDistributionData. All
 * arithmetic is integer, so halves are truncated.
 */
using BRASANO.MiviTia.Defines;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASANO.MiviTia.Helpers
{
	/// <summary>
	/// 配置系ヘルパー
	/// </summary>
	public class PlacementHelper
	{
		/// <summary>
		/// オブジェクトの整列
		/// </summary>
		/// <param name="mode">整列モード</param>
		/// <param name="orientation">配置の向き</param>
		/// <param name="objectList">オブジェクトリスト</param>
		/// <returns>オブジェクトの変更情報</returns>
		public static IList<PlacementTransition> Align(AlignMode mode, PlacementOrientation orientation, IEnumerable<IGraphicObjectViewModel> objectList)
		{
			// A null or empty list gives null, not an empty list; a mode outside the three pairs
			// leaves pos null and gives an empty list.
			if (objectList == null || objectList.Count() == 0)
				return null;

			List<PlacementTransition> result = new List<PlacementTransition>();

			// Left and Top, Center and Middle, Right and Bottom behave alike; orientation alone
			// picks the axis, so AlignMode.Left with Vertical aligns y.
			int? pos = null;
			switch (mode)
			{
				case AlignMode.Left: 
				case AlignMode.Top: 
					pos = GetMinPosition(orientation, objectList); break;

				case AlignMode.Center:
				case AlignMode.Middle:
					pos = GetCenterPosition(orientation, objectList);
					break;

				case AlignMode.Right:
				case AlignMode.Bottom:
					pos = GetMaxPosition(orientation, objectList);
					break;
			}

			if (pos.HasValue)
			{
				objectList.ForEach((obj) =>
				{
					var center = pos.Value;
					switch (mode)
					{
						// New near edge: the target itself for Left/Top, target minus half the
						// size for Center/Middle, target minus the full size for Right/Bottom.
						// Example, horizontal, x=10 w=30 and x=50 w=20: Right targets 70, giving x
						// 40 and 50; Center targets 40, giving 25 and 30.
						case AlignMode.Center:
						case AlignMode.Middle:
							center = (CalculatePositionFromCenter(orientation, obj, pos.Value)).GetValueOrDefault();
							break;

						case AlignMode.Right:
						case AlignMode.Bottom:
							center = (CalculatePositionFromMax(orientation, obj, pos.Value)).GetValueOrDefault();
							break;
					}

					int x = 0;
					int y = 0;
					// The other axis keeps its current value, so its delta is 0.
					switch (orientation)
					{
						case PlacementOrientation.Horizontal:
							x = center;
							y = GetPosition(obj, PlacementOrientation.Vertical);
							break;

						case PlacementOrientation.Vertical:
						default:
							x = GetPosition(obj, PlacementOrientation.Horizontal);
							y = center;
							break;
					}

					// Transitions hold deltas from the current x and y, not absolute positions.
					result.Add(new PlacementTransition(obj) { Dx = x - obj.x, Dy = y - obj.y });
				});
			}

			return result;
		}

		/// <summary>
		/// 整列したオブジェクトの中央(もしくは右下)を算出する
		/// </summary>
		/// <param name="orientation">配置方向</param>
		/// <param name="obj">オブジェクト</param>
		/// <param name="center">中央値</param>
		/// <returns>新しい中央値</returns>
		public static int? CalculatePositionFromCenter(PlacementOrientation orientation, IGraphicObjectViewModel obj, int center)
		{
			if (obj == null)
				return null;

			var size = GetSize(obj, orientation);
			// Integer halving: a size of 15 subtracts 7.
			return center - (size / 2);
		}

		/// <summary>
		/// オブジェクトを整列した時のポジションを計算
		/// </summary>
		/// <param name="orientation">配置方向</param>
		/// <param name="obj">オブジェクト</param>
		/// <param name="max">最大値</param>
		/// <returns></returns>
		public static int? CalculatePositionFromMax(PlacementOrientation orientation, IGraphicObjectViewModel obj, int max)
		{
			if (obj == null)
				return null;

			var size = GetSize(obj, orientation);
			// Returns the near edge that puts the far edge at max.
			return max - size;
		}

		/// <summary>
		/// オブジェクトの均等配置
		/// </summary>
		/// <param name="orientation">配置の向き</param>
		/// <param name="objectList">オブジェクトリスト</param>
		public static IList<PlacementTransition> Distribute(PlacementOrientation orientation, IEnumerable<IGraphicObjectViewModel> objectList)
		{
			// A null or empty list gives null; two objects, or one without a parent, give an empty
			// list.
			if (objectList == null || objectList.Count() == 0)
				return null;

			List<PlacementTransition> result = new List<PlacementTransition>();

			var distributionData = GetDistributionData(orientation, objectList);
			if (distributionData != null && distributionData.Count() > 0)
			{
				// Only objects returned by GetDistributionData get a transition; with three or
				// more, the first and last stay put.
				distributionData.ForEach((item) =>
				{
					int x = 0;
					int y = 0;
					switch (orientation)
					{
						case PlacementOrientation.Horizontal:
							x = item.Value;
							y = GetPosition(item.Key, PlacementOrientation.Vertical);
							break;

						case PlacementOrientation.Vertical:
						default:
							x = GetPosition(item.Key, PlacementOrientation.Horizontal);
							y = item.Value;
							break;
					}
					result.Add(new PlacementTransition(item.Key) { Dx = x - item.Key.x, Dy = y - item.Key.y });
				});
			}

			return result;
		}

		/// <summary>
		/// 指定方向の中央位置を取得
		/// </summary>
		/// <param name="orientation">配置方向</param>
		/// <param name="objectList">オブジェクトリスト</param>
		/// <returns>中央位置</returns>
		public static int? GetCenterPosition(PlacementOrientation orientation, IEnumerable<IGraphicObjectViewModel> objectList)
		{
			if (objectList == null || objectList.Count() == 0)
				return null;

			int min = (GetMinPosition(orientation, objectList)).GetValueOrDefault();
			int max = (GetMaxPosition(orientation, objectList)).GetValueOrDefault();
			// Midpoint of the span from the smallest near edge to the largest far edge, truncated:
			// min 10 and max 71 give 40.
			return ((max - min) / 2) + min;
		}

		/// <summary>
		/// オブジェクトの均等配置用の変更事前情報を取得
		/// </summary>
		/// <param name="orientation">配置方向</param>
		/// <param name="objectList">オブジェクトリスト</param>
		/// <returns>均等配置の変更事前情報</returns>
		public static IEnumerable<KeyValuePair<IGraphicObjectViewModel, int>> GetDistributionData(PlacementOrientation orientation, IEnumerable<IGraphicObjectViewModel> objectList)
		{
			var result = new List<KeyValuePair<IGraphicObjectViewModel, int>>();

			// OrderBy is stable, so objects with equal positions keep their input order.
			var sortedObjects = objectList.OrderBy((x) => GetPosition(x, orientation)).ToArray();
			if (sortedObjects.Count() == 1)
			{
				// 1個の場合は対象グループの中央を指定

				var parent = sortedObjects.First().Parent;
				// A single object is centered within its parent's size measured from 0, not from
				// the parent's own position: parent size 100 and own size 20 give 40.
				if (parent != null)
				{
					var size = GetSize(parent, orientation);
					var center = CalculatePositionFromCenter(orientation, sortedObjects.First(), size / 2);
					if (center.HasValue)
						result.Add(new KeyValuePair<IGraphicObjectViewModel, int>(sortedObjects.First(), center.Value));
				}
			}
			else if (sortedObjects.Count() > 2)
			{
				// 3つ以上の場合は先頭と末尾の空間に対してフィットするように中間を均等する

				int beginPos = GetPosition(sortedObjects.First(), orientation) + GetSize(sortedObjects.First(), orientation);
				// The free span runs from the first object's far edge to the last object's near
				// edge; two objects match neither branch and give an empty result.
				int endPos = GetPosition(sortedObjects.Last(), orientation);

				// 先頭と末尾を除いたオブジェクトのサイズの合計
				int restSize = sortedObjects.Skip(1).Reverse().Skip(1).Sum((x) => GetSize(x, orientation));

				// The span minus the middle sizes is split into n-1 equal gaps. Example: A at 0
				// size 10, B at 50 size 20, C at 100 size 10 give span 10 to 100, rest 20, gap
				// (90-20)/2 = 35, so B moves to 45. The integer remainder stays in the last gap; a
				// negative gap makes middle objects overlap.
				int space = (endPos - beginPos - restSize) / sortedObjects.Skip(1).Count();
				int dest = beginPos;
				for (int i = 1; i < sortedObjects.Count() - 1; i++)
				{
					dest += space;
					result.Add(new KeyValuePair<IGraphicObjectViewModel, int>(sortedObjects[i], dest));
					dest += GetSize(sortedObjects[i], orientation);
				}
			}

			return result;
		}

		/// <summary>
		/// 指定方向の最大値を取得
		/// </summary>
		/// <param name="orientation">配置方向</param>
		/// <param name="objectList">オブジェクトリスト</param>
		/// <returns>最大値</returns>
		public static int? GetMaxPosition(PlacementOrientation orientation, IEnumerable<IGraphicObjectViewModel> objectList)
		{
			if (objectList == null || objectList.Count() == 0)
				return null;

			// The far edge, position plus size, of the object reaching furthest.
			return objectList.Max((obj) => GetPosition(obj, orientation) + GetSize(obj, orientation));
		}

		/// <summary>
		/// 指定方向の最小値を取得
		/// </summary>
		/// <param name="orientation">配置方向</param>
		/// <param name="objectList">オブジェクトリスト</param>
		/// <returns>最小値</returns>
		public static int? GetMinPosition(PlacementOrientation orientation, IEnumerable<IGraphicObjectViewModel> objectList)
		{
			if (objectList == null || objectList.Count() == 0)
				return null;

			// Smallest near edge only; sizes are not considered.
			return objectList.Min((obj) => GetPosition(obj, orientation));
		}

		/// <summary>
		/// 配置方向に即したポジションを返す
		/// </summary>
		/// <param name="obj">オブジェクト</param>
		/// <param name="orientation">配置方向</param>
		/// <returns>配置方向のポジション</returns>
		public static int GetPosition(IGraphicObjectViewModel obj, PlacementOrientation orientation)
		{
			// Any orientation other than Horizontal reads y.
			switch (orientation)
			{
				case PlacementOrientation.Horizontal:
					return obj.x;

				case PlacementOrientation.Vertical:
				default:
					return obj.y;
			}
		}

		/// <summary>
		/// 配置方向に即したサイズを返す
		/// </summary>
		/// <param name="obj">オブジェクト</param>
		/// <param name="orientation">配置方向</param>
		/// <returns>配置方向のサイズ</returns>
		public static int GetSize(IGraphicObjectViewModel obj, PlacementOrientation orientation)
		{
			// Any orientation other than Horizontal reads ActualHeight.
			switch (orientation)
			{
				case PlacementOrientation.Horizontal:
					return obj.ActualWidth;

				case PlacementOrientation.Vertical:
				default:
					return obj.ActualHeight;
			}
		}
	}
}
