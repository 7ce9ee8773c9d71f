/*
 * Computes selection handles for graphic objects on a screen: each object's on-screen rectangle,
 * its rotation summed over its ancestry, and where its standard and script-defined handles sit.
 * GetObjectRect is the base for the rest; it turns the screen's absolute position plus an offset
 * into a rectangle, padded for group objects. GetAbsoluteLocation and GetNonRotationPoint carry
 * points through, or back out of, ancestor rotations. GetSelectedHandle uses these to unrotate a
 * click and test it against handle boxes laid out from the object's top-left. Handle IDs follow a
 * fixed grid (7-8-9 top, 4 and 6 at mid height, 1-2-3 bottom, 5 rotation), which the side
 * predicates test; script tables are read into Handle and HandlePath lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using BRASANO.MiviTia.Defines;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.ViewModels;
using BRASANO.MiviTia.Models;
using Bellero.SharedInterfaces.Defines;

namespace BRASANO.MiviTia.Helpers
{
	using System.Windows.Media;

	/// <summary>
	/// オブジェクトハンドルヘルパー
	/// </summary>
	public static class ObjectHandleHelper
	{
		/// <summary>
		/// グループオブジェクトの余白
		/// </summary>
		public static readonly int GroupObjectMargin = 8;

		/// <summary>
		/// ハンドルの大きさ
		/// </summary>
		public static readonly int HandleSize = 8;

		/// <summary>
		/// 回転ハンドルのY座標オフセット
		/// </summary>
		public static readonly int RotationHandleOffsetY = -48;

		/// <summary>
		/// 絶対位置を取得します
		/// </summary>
		/// <param name="parameters">パラメータ</param>
		/// <returns>絶対位置</returns>
		public static AbsoluteLocation GetAbsoluteLocation(ObjectHandleHelperParameters parameters)
		{
			// The rectangle ignores rotation; the steps below move only its center and keep the
			// top-left at the same offset from that center.
			var result = GetObjectRect(parameters);
			var targetTopLeft = result.TopLeft;
			var targetCenter = GetCenterPoint(result);

			var target = parameters.TargetObject;
			// Runs only when the summed ancestry angle is nonzero and a parent exists; otherwise
			// the unrotated top-left and center are returned as they are.
			if (target != null && GetAncestriesRotationAngle(target) != 0 && target.Parent != null)
			{
				var transform = new RotateTransform();
				// One parameters object is reused and retargeted at each ancestor inside the loop,
				// keeping the caller's Screen and Offset.
				var param = new ObjectHandleHelperParameters { Screen = parameters.Screen, Offset = parameters.Offset };
				target.Parent.GetAncestries().ForEach(
					(obj) =>
					{
						param.TargetObject = obj;
						var center = GetCenterPoint(param);
						transform.CenterX = center.X;
						transform.CenterY = center.Y;
						transform.Angle = GetRotationAngle(obj);

						// Each ancestor rotates both points about that ancestor's own unrotated
						// center, in the order GetAncestries returns them.
						targetCenter = transform.Transform(targetCenter);

						targetTopLeft = transform.Transform(targetTopLeft);

						// Rotating the top-left back by the opposite angle about the new center
						// cancels the turn but keeps the shift, so the rectangle moves without
						// turning. Example: center (10,10) and top-left (0,0) turned 90 degrees
						// about (0,0) give center (-10,10), and the top-left ends at (-20,0),
						// still 10 left of and 10 above the center.
						var plusTransform = new RotateTransform(-1 * transform.Angle, targetCenter.X, targetCenter.Y);
						targetTopLeft = plusTransform.Transform(targetTopLeft);
					});
			}

			return new AbsoluteLocation { TopLeft = targetTopLeft, Center = targetCenter };
		}

		/// <summary>
		/// オブジェクト自身もしくは祖先たちの回転角度を取得します
		/// </summary>
		/// <param name="rootObj">対象オブジェクト</param>
		/// <returns>回転の合計角度</returns>
		public static int GetAncestriesRotationAngle(IGraphicObjectViewModel rootObj)
		{
			var angle = 0;
			// Angles are whole degrees, so turns of +30 and -30 sum to 0, which
			// GetAbsoluteLocation treats as unrotated.
			rootObj.GetAncestries().ForEach((o) => angle += GetRotationAngle(o));
			return angle;
		}

		/// <summary>
		/// オブジェクトの中心位置を取得します
		/// </summary>
		/// <param name="parameters">パラメータ</param>
		/// <returns>オブジェクトの中心位置</returns>
		public static Point GetCenterPoint(ObjectHandleHelperParameters parameters)
		{
			// NOTE: 回転は反映されない
			return GetCenterPoint(GetObjectRect(parameters));
		}

		/// <summary>
		/// 矩形情報から中央の座標を算出します
		/// </summary>
		/// <param name="rect">矩形情報</param>
		/// <returns>中央の座標</returns>
		public static Point GetCenterPoint(this Rect rect)
		{
			// A default Rect, as GetObjectRect returns on failure, gives (0,0).
			return new Point((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2);
		}

		/// <summary>
		/// 子ハンドルリストを取得
		/// </summary>
		/// <param name="handles">ハンドルリスト</param>
		/// <param name="parentId">親ハンドルID</param>
		/// <returns>子ハンドルリスト</returns>
		public static IList<Handle> GetChildHandles(this IList<Handle> handles, int parentId)
		{
			// Returns null, not an empty list, when the list is null or no handle has this parent
			// ID, so callers must check for null.
			if (handles == null || handles.Any(h => h.ParentId == parentId) == false)
				return null;

			return handles.Where(h => h.ParentId == parentId).ToList();
		}

		/// <summary>
		/// 標準ハンドルを取得
		/// </summary>
		/// <param name="parameters">パラメータ</param>
		/// <param name="withRotateHandle">回転ハンドルを取得するかどうか</param>
		/// <param name="scale">拡大率</param>
		/// <returns>標準ハンドル</returns>
		public static IList<Handle> GetCommonHandles(this ObjectHandleHelperParameters parameters, bool withRotateHandle, double scale)
		{
			// The rectangle is moved to the origin so every handle coordinate is relative to the
			// object's top-left; width and height are kept, group padding included.
			var rect = GetObjectRect(parameters);
			rect.X = 0;
			rect.Y = 0;

			var handles = new List<Handle>();
			// Corners and edge midpoints are truncated to int; IDs 1-3 lie on the bottom edge, 4
			// and 6 on the left and right edges at mid height, 7-9 on the top edge, matching the
			// side predicates below.
			handles.Add(new Handle(1, (int)rect.Left, (int)rect.Bottom));
			handles.Add(new Handle(2, (int)((rect.Left + rect.Right) / 2), (int)rect.Bottom));
			handles.Add(new Handle(3, (int)rect.Right, (int)rect.Bottom));
			handles.Add(new Handle(4, (int)rect.Left, (int)((rect.Top + rect.Bottom) / 2)));
			handles.Add(new Handle(6, (int)rect.Right, (int)((rect.Top + rect.Bottom) / 2)));
			handles.Add(new Handle(7, (int)rect.Left, (int)rect.Top));
			handles.Add(new Handle(8, (int)((rect.Left + rect.Right) / 2), (int)rect.Top));
			handles.Add(new Handle(9, (int)rect.Right, (int)rect.Top));

			// 回転ハンドル
			if (withRotateHandle)
				handles.Add(new Handle(5, (int)((rect.Left + rect.Right) / 2), (int)(rect.Top + RotationHandleOffsetY / scale)));
			// Handle 5, when requested, is appended last at the top center, raised by
			// RotationHandleOffsetY divided by scale: at scale 2.0 it is 24 units above the top,
			// at 0.5 it is 96.
			return handles;
		}

		/// <summary>
		/// パスの回転を考慮しない座標を算出します
		/// </summary>
		/// <param name="parameters">パラメータ</param>
		/// <param name="targetPoint">考慮されたオブジェクトの座標</param>
		/// <returns>回転を考慮しない座標</returns>
		public static Point GetNonRotationPoint(ObjectHandleHelperParameters parameters, Point targetPoint)
		{
			// Collects each ancestor's unrotated center and angle, in reverse of the order
			// GetAncestries yields.
			var infos = parameters.TargetObject.GetAncestries().Reverse().Select(obj =>
			{
				var p = GetCenterPoint(new ObjectHandleHelperParameters { Screen = parameters.Screen, Offset = parameters.Offset, TargetObject = obj });
				var angle = GetRotationAngle(obj);
				return Tuple.Create(p, angle);
			}).ToList();

			var transform = new RotateTransform();
			// Each entry rotates its own center and every later one about itself by its angle, so
			// after the loop each center sits where all earlier rotations have carried it;
			// rotating entry i about itself leaves it unchanged.
			for (int i = 0; i < infos.Count; i++)
			{
				transform.Angle = infos[i].Item2;
				transform.CenterX = infos[i].Item1.X;
				transform.CenterY = infos[i].Item1.Y;

				for (int j = i; j < infos.Count; j++)
				{
					var pos = transform.Transform(infos[j].Item1);
					infos[j] = Tuple.Create(pos, infos[j].Item2);
				}
			}

			// List<T>.Reverse works in place, so the inverse rotations below run opposite to the
			// forward pass, each undoing one ancestor's angle about its rotated center.
			infos.Reverse();
			infos.ForEach(i =>
			{
				transform.Angle = -1 * i.Item2;
				transform.CenterX = i.Item1.X;
				transform.CenterY = i.Item1.Y;

				targetPoint = transform.Transform(targetPoint);
			});

			return targetPoint;
		}

		/// <summary>
		/// オブジェクトの矩形情報を取得します
		/// </summary>
		/// <param name="parameters">パラメータ</param>
		/// <returns>矩形情報</returns>
		public static Rect GetObjectRect(this ObjectHandleHelperParameters parameters)
		{
			var screen = parameters.Screen;
			var targetObject = parameters.TargetObject;

			// A null screen or target, or any exception from the lookups below, gives
			// default(Rect): zero position and size.
			if (screen == null || targetObject == null)
				return default(Rect);

			try
			{
				// Group objects are padded by GroupObjectMargin on every side: absolute position
				// (100,50) with zero offset and size 40x20 becomes (92,42) with size 56x36. A size
				// of zero or less gives 0 without padding.
				if (targetObject.IsGroupObject)
				{
					// Group object
					return new Rect(
						screen.GetAbsolutePositionOf(targetObject).Item1 + parameters.Offset.X - GroupObjectMargin,
						screen.GetAbsolutePositionOf(targetObject).Item2 + parameters.Offset.Y - GroupObjectMargin,
						targetObject.ActualWidth > 0 ? targetObject.ActualWidth + GroupObjectMargin * 2 : 0,
						targetObject.ActualHeight > 0 ? targetObject.ActualHeight + GroupObjectMargin * 2 : 0);
				}

				// Others
				return new Rect(
					screen.GetAbsolutePositionOf(targetObject).Item1 + parameters.Offset.X,
					screen.GetAbsolutePositionOf(targetObject).Item2 + parameters.Offset.Y,
					targetObject.ActualWidth > 0 ? targetObject.ActualWidth : 0,
					targetObject.ActualHeight > 0 ? targetObject.ActualHeight : 0);
			}
			catch
			{
				return default(Rect);
			}
		}

		/// <summary>
		/// 回転角度を取得
		/// </summary>
		/// <param name="obj">オブジェクト</param>
		/// <returns>回転角度</returns>
		public static int GetRotationAngle(this IGraphicObjectViewModel obj)
		{
			var angle = 0;
			if (obj == null)
				return angle;

			// Only a RotateTransform, or the direct RotateTransform children of a TransformGroup,
			// count; each angle is truncated to int before summing, so 30.7 and 20.6 give 50. Any
			// other transform gives 0.
			var transform = obj.GetTransform();
			if (transform is TransformGroup)
			{
				foreach (var t in ((TransformGroup)transform).Children)
				{
					if (t is Transform && t is RotateTransform)
						angle += (int)((RotateTransform)t).Angle;
				}
			}
			else if (transform is RotateTransform)
				angle = (int)((RotateTransform)transform).Angle;

			return angle;
		}

		/// <summary>
		/// ハンドル選択判定
		/// </summary>
		/// <param name="parameters">パラメータ</param>
		/// <param name="point">ポイント</param>
		/// <param name="mode">選択モード</param>
		/// <param name="scale">拡大率</param>
		/// <returns>ハンドルID</returns>
		public static int GetSelectedHandle(ObjectHandleHelperParameters parameters, Point point, ObjectSelectionMode mode, double scale)
		{
			// The click is rotated back by the summed angle about the rotated center, so it can be
			// tested against axis-aligned handle boxes placed from the moved top-left.
			var param = GetAbsoluteLocation(parameters);

			var targetObjAngle = GetAncestriesRotationAngle(parameters.TargetObject);
			var transform = new RotateTransform(-1 * targetObjAngle, param.Center.X, param.Center.Y);
			var nonPoint = transform.Transform(point);

			IList<Handle> handleList = null;

			// In Selected mode the object's own visible handles are tried first; an absent or
			// empty set falls back to the common handles, rotation handle included.
			if (mode == ObjectSelectionMode.Selected)
			{
				// 選択済みのオブジェクトはオブジェクトに定義されたハンドルをチェックする
				var target = parameters.TargetObject;
				if (target.AdditionalHandler != null)
					handleList = target.AdditionalHandler.Handles.Where(h => h.IsVisible).ToList();
			}

			if (handleList == null || handleList.Count == 0)
				handleList = GetCommonHandles(parameters, true, scale);
			// Returns -1 when no handle box contains the point.
			return CheckSelectedHandleList(handleList, nonPoint, param.TopLeft);
		}

		/// <summary>
		/// 追加ハンドルかどうか
		/// </summary>
		/// <param name="handleId">ハンドルID</param>
		/// <returns>追加ハンドルならtrue</returns>
		public static bool IsAdditionalHandle(int handleId)
		{
			// IDs from 100 up count as additional; GetCommonHandles only produces 1 to 9.
			return handleId >= 100;
		}

		/// <summary>
		/// 下辺に関わるハンドルかどうか
		/// </summary>
		/// <param name="handleId">ハンドルID</param>
		/// <returns>下辺に関わるハンドルならtrue</returns>
		public static bool IsBottomSideHandle(int handleId)
		{
			// Corner handles belong to two sides, so 1 is also a left-side handle and 3 a
			// right-side one.
			return handleId == 1 ||
				   handleId == 2 ||
				   handleId == 3;
		}

		/// <summary>
		/// 左右に関する矢印ハンドルかどうか
		/// </summary>
		/// <param name="handleId">ハンドルID</param>
		/// <returns>左右に関する矢印ハンドルならtrue</returns>
		public static bool IsLeftOrRightHandle(int handleId)
		{
			// Only the edge-midpoint handles; corners are excluded.
			return handleId == 4 ||
				   handleId == 6;
		}

		/// <summary>
		/// 左辺に関わるハンドルかどうか
		/// </summary>
		/// <param name="handleId">ハンドルID</param>
		/// <returns>左辺に関わるハンドルならtrue</returns>
		public static bool IsLeftSideHandle(int handleId)
		{
			return handleId == 1 ||
				   handleId == 4 ||
				   handleId == 7;
		}

		/// <summary>
		/// 右辺に関わるハンドルかどうか
		/// </summary>
		/// <param name="handleId">ハンドルID</param>
		/// <returns>右辺に関わるハンドルならtrue</returns>
		public static bool IsRightSideHandle(int handleId)
		{
			return handleId == 3 ||
				   handleId == 6 ||
				   handleId == 9;
		}

		/// <summary>
		/// 回転ハンドルかどうか
		/// </summary>
		/// <param name="handleId">ハンドルID</param>
		/// <returns>回転ハンドルならtrue</returns>
		public static bool IsRotateHandle(int handleId)
		{
			return handleId == 5;
		}

		/// <summary>
		/// 上下に関する矢印ハンドルかどうか
		/// </summary>
		/// <param name="handleId">ハンドルID</param>
		/// <returns>上下に関する矢印ハンドルならtrue</returns>
		public static bool IsTopOrBottomHandle(int handleId)
		{
			return handleId == 2 ||
				   handleId == 8;
		}

		/// <summary>
		/// 上辺に関わるハンドルかどうか
		/// </summary>
		/// <param name="handleId">ハンドルID</param>
		/// <returns>上辺に関わるハンドルならtrue</returns>
		public static bool IsTopsideHandle(int handleId)
		{
			return handleId == 7 ||
				   handleId == 8 ||
				   handleId == 9;
		}

		/// <summary>
		/// スクリプトデータをハンドルに変換
		/// </summary>
		/// <param name="table">スクリプトテーブル</param>
		/// <returns>ハンドルリスト</returns>
		public static IList<Handle> ToHandleFromData(IScriptTable table)
		{
			var handles = new List<Handle>();
			if (table == null)
				return handles;

			// Each mapping value that is a string-keyed dictionary becomes one handle; other
			// values are skipped.
			foreach (var map in table.Mapping())
			{
				var dic = map.Value as IDictionary<string, object>;
				if (dic == null)
					continue;

				int id;
				// Id, X, Y and ParentId must all be present, since the indexer throws on a missing
				// key; an Id that does not parse skips the entry, while an unparsable X, Y or
				// ParentId becomes 0.
				if (int.TryParse(dic["Id"].ToString(), out id))
				{
					int x = 0;
					int.TryParse(dic["X"].ToString(), out x);

					int y = 0;
					int.TryParse(dic["Y"].ToString(), out y);

					int parentId = 0;
					int.TryParse(dic["ParentId"].ToString(), out parentId);

					var visible = true;
					// A missing IsVisible keeps the handle visible, but a value that does not
					// parse makes it invisible, because bool.TryParse writes false on failure.
					if (dic.ContainsKey("IsVisible"))
						bool.TryParse(dic["IsVisible"].ToString(), out visible);

					Color? color = null;
					if (dic.ContainsKey("PointColor"))
					{
						// A color string ColorConverter does not recognize throws out of this
						// method instead of being skipped.
						color = (Color)ColorConverter.ConvertFromString(dic["PointColor"].ToString());
					}

					var handle = new Handle(id, x, y, parentId, visible, color);
					handles.Add(handle);
				}
			}

			return handles;
		}

		/// <summary>
		/// Turns each dictionary value of the table into a HandlePath of commands, handle IDs and
		/// start and end IDs; a null table gives an empty list.
		/// </summary>
		public static IList<HandlePath> ToHandlePathFromData(IScriptTable table)
		{
			var paths = new List<HandlePath>();
			if (table == null)
				return paths;

			foreach (var map in table.Mapping())
			{
				var dic = map.Value as IDictionary<string, object>;
				if (dic == null)
					continue;

				// Commands becomes null when the value is not a string; StartId and EndId that do
				// not parse become 0, and all four keys must exist.
				var commands = dic["Commands"] as string;

				var startId = 0;
				int.TryParse(dic["StartId"].ToString(), out startId);

				var endId = 0;
				int.TryParse(dic["EndId"].ToString(), out endId);

				var handleIds = new List<int>();
				var data = dic["Data"] as IDictionary<string, object>;
				if (data != null)
				{
					foreach (var item in data)
					{
						// Only values boxed as int are kept, in the dictionary's enumeration
						// order; longs, doubles or numeric strings are dropped.
						if (item.Value is int)
							handleIds.Add((int)item.Value);
					}
				}

				paths.Add(new HandlePath(commands, handleIds, startId, endId));
			}

			return paths;
		}

		/// <summary>
		/// ポイント位置が選択判定内になるかどうか
		/// </summary>
		/// <param name="handles">ハンドルリスト</param>
		/// <param name="point">ポイント</param>
		/// <param name="offset">オフセット</param>
		/// <returns>ハンドルID</returns>
		private static int CheckSelectedHandleList(IList<Handle> handles, Point point, Point offset)
		{
			int id = -1;
			// Handles are checked last-first, so later ones win where boxes overlap, and the
			// common list's rotation handle is checked first. The LINQ Reverse leaves the list
			// unchanged.
			foreach (var handle in handles.Reverse())
			{
				// Each box is a HandleSize square centered on the handle, shifted by the top-left:
				// a handle at (10,0) with offset (100,50) covers x 106 to 114 and y 46 to 54,
				// edges included.
				var left = offset.X + handle.X - HandleSize / 2;
				var top = offset.Y + handle.Y - HandleSize / 2;

				if (left <= point.X && point.X <= left + HandleSize &&
					top <= point.Y && point.Y <= top + HandleSize)
				{
					id = handle.Id;
				}

				if (id != -1)
					break;
			}

			return id;
		}
	}

	/// <summary>
	/// オブジェクトハンドルヘルパーパラメータ
	/// </summary>
	public class ObjectHandleHelperParameters
	{
		/// <summary>
		/// オフセット
		/// </summary>
		public Point Offset { get; set; }

		/// <summary>
		/// スクリーン
		/// </summary>
		public IScreenViewModel Screen { get; set; }

		/// <summary>
		/// 対象オブジェクト
		/// </summary>
		public IGraphicObjectViewModel TargetObject { get; set; }
	}
}
