/*
 * Supplies the screen editor with stateless calculations for placing, selecting and manipulating
 * graphic objects. Grid helpers push a coordinate away from zero by half a grid cell for snapping.
 * Selection helpers decide whether objects may be selected together and which selection-frame mode
 * follows. Geometry helpers derive centre points, hit-test areas, clamped scroll positions, and
 * the rotation handle's line and square. CheckPluralSelectAvailable builds on
 * GraphicObjectHelper.GetCommonAncestor, and GetSelectedItem reads the editor's selection list
 * together with its parallel SelectedX1 and SelectedY1 lists.
 */
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Bellero.SharedInterfaces.Defines;
using System;
using BRASANO.MiviTia.Models;
using System.Windows.Media;

namespace BRASANO.MiviTia.Helpers
{
    /// <summary>
    /// Every member is static and works only from its arguments and the editor view model passed
    /// in.
    /// </summary>
    public static class HostContainerHelper
    {
        /// <summary>
        /// 配置座標X値をグリッドスナップ仕様の座標値に補正します。
        /// </summary>
        /// <param name="context">編集画面の ViewModel</param>
        /// <param name="position">座標X値</param>
        /// <returns>SnapToXの計算により生じる座標位置X値</returns>
        public static int CalculateGridPositionX(ScreenEditorViewModel context, int position)
        {
            // 座標X値がプラス値である場合、グリッドサイズの半分を加算する。
            if (position > 0)
            {
                // Positive positions move up by half a cell, and zero or negative ones move down,
                // with the half computed by integer division. With GridSizeX 10, 14 becomes 19,
                // -14 becomes -19 and 0 becomes -5. An odd size of 5 shifts by only 2.
                position = position + (context.GridSizeX / 2);
            }
            else
            {
                // 座標X値がプラス値でない場合、グリッドサイズの半分を減算する。
                position = position - (context.GridSizeX / 2);
            }

            return position;
        }

        /// <summary>
        /// 配置座標Y値をグリッドスナップ仕様の座標値に補正します。
        /// </summary>
        /// <param name="context">編集画面の ViewModel</param>
        /// <param name="position">座標Y値</param>
        /// <returns>SnapToYの計算により生じる座標位置Y値</returns>
        public static int CalculateGridPositionY(ScreenEditorViewModel context, int position)
        {
            // 座標Y値がプラス値である場合、グリッドサイズの半分を加算する。
            if (position > 0)
            {
                // The Y axis follows the same rule with GridSizeY, so grids with different
                // horizontal and vertical sizes shift by different amounts.
                position = position + (context.GridSizeY / 2);
            }
            else
            {
                // 座標Y値がプラス値でない場合、グリッドサイズの半分を減算する。
                position = position - (context.GridSizeY / 2);
            }

            return position;
        }

        /// <summary>
        /// 処理対象オブジェクトにおける親コンテナーと選択リストの先頭要素の親コンテナーが共通であるかの可否を判定します。
        /// </summary>
        /// <param name="selectedSource">一つ以上の配置オブジェクトを含む選択リストのコレクション</param>
        /// <param name="target">対象の配置オブジェクト</param>
        /// <returns>要否の判定結果（共通：true 非共通：false）</returns>
        public static bool CheckPluralSelectAvailable(IEnumerable<IGraphicObjectViewModel> selectedSource, IGraphicObjectViewModel target)
        {
            // A null or empty selection gives a null item, and GetCommonAncestor then returns
            // null. The method therefore returns false before the null item is used below.
            var item = selectedSource?.FirstOrDefault();
            var commonAncestor = GraphicObjectHelper.GetCommonAncestor(target, item);
            if (commonAncestor == null)
            {
                return false;
            }

            // Skip(1) drops the first element of the ancestry sequence, and TakeWhile stops before
            // the common ancestor. Any non-group container found in between rules out selecting
            // the objects together, while groups along the way are allowed.
            if (target.GetAncestries().Skip(1).TakeWhile(x => x != commonAncestor).Any(x => x.IsContainer && !(x.IsGroupObject)))
            {
                return false;
            }

            // The same test is applied from the first selected item's side, and both sides must be
            // free of such containers.
            if (item.GetAncestries().Skip(1).TakeWhile(x => x != commonAncestor).Any(x => x.IsContainer && !(x.IsGroupObject)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 配置オブジェクト選択後に取得するべきピンク枠の選択モードを判定します。
        /// </summary>
        /// <param name="mode">選択モード</param>
        /// <param name="isSelectedNewObject">配置オブジェクトを新たに選択したかの判定結果（新規選択する場合：true 新規選択しない場合：false）</param>
        /// <param name="isMultipleSelected">複数選択しているかの判定結果（複数選択する場合：true 複数選択しない場合：false）</param>
        /// <returns>選択モード</returns>
        public static ObjectSelectionMode DecideCurrentSelectionMode(ObjectSelectionMode mode, bool isSelectedNewObject, bool isMultipleSelected)
        {
            var decided = mode;
            // The result is always Single or HigherArea. A new or multiple selection resets to
            // Single. Otherwise HigherArea is kept, and every other mode, HigherAreaOnly included,
            // becomes HigherArea.
            if (isSelectedNewObject || isMultipleSelected)
            {
                decided = ObjectSelectionMode.Single;
            }
            else
            {
                switch (mode)
                {
                    case ObjectSelectionMode.HigherArea:
                        break;

                    case ObjectSelectionMode.Single:
                        decided = ObjectSelectionMode.HigherArea;
                        break;

                    default:
                        decided = ObjectSelectionMode.HigherArea;
                        break;
                }
            }

            return decided;
        }

        /// <summary>
        /// 配置オブジェクト選択時に取得するべきピンク枠の選択モードを判定します。
        /// </summary>
        /// <param name="mode">選択モード</param>
        /// <returns>選択モード</returns>
        public static ObjectSelectionMode DecideGraphicObjectSelectionMode(ObjectSelectionMode mode)
        {
            // Advances the mode one step: Single becomes HigherArea, and HigherArea becomes
            // HigherAreaOnly. Any other mode, HigherAreaOnly included, is returned unchanged, so
            // the progression stops there.
            switch (mode)
            {
                case ObjectSelectionMode.Single:
                    return ObjectSelectionMode.HigherArea;
                case ObjectSelectionMode.HigherArea:
                    return ObjectSelectionMode.HigherAreaOnly;
                default:
                    return mode;
            }
        }

        /// <summary>
        /// 長方形領域から中央座標の点データを取得します。
        /// </summary>
        /// <param name="rect">描画エリアの領域矩形</param>
        /// <returns>長方形領域の中央座標</returns>
        public static Point GetCenterDotPoint(System.Windows.Rect rect)
        {
            // Despite the variable names, these are the centre coordinates. A rect at (10, 20)
            // sized 100 by 40 gives (60, 40).
            double leftTopX = rect.Left + (rect.Width / 2);
            double leftTopY = rect.Top + (rect.Height / 2);

            return new Point(leftTopX, leftTopY);
        }

        /// <summary>
        /// 指定した座標に対し、HitTest 判定用の Geometry を作成します。
        /// </summary>
        /// <param name="point">判定する座標</param>
        /// <returns>HitTest 判定用の Geometry</returns>
        public static Geometry GetHitTestGeometry(Point point)
        {
            // ヒットテスト (Geometry による空間補正)
            var geometry = new EllipseGeometry(point, 4, 4);

            // The geometry is a circle of radius 4 around the point. A hit test using it also
            // catches elements within 4 units, not only those exactly under the point.
            return geometry;
        }

        /// <summary>
        /// 現在位置座標から移動量を差し引き、範囲内に収めた位置座標を取得します。
        /// </summary>
        /// <param name="scroll">スクロールバーの現在位置座標</param>
        /// <param name="delta">移動量</param>
        /// <param name="min">スクロールバーの最小座標</param>
        /// <param name="max">スクロールバーの最大座標</param>
        /// <returns>最小座標から最大座標の範囲内に収めた新しい位置座標</returns>
        public static int GetNewPosition(int scroll, int delta, int min, int max)
        {
            // The delta is subtracted and the value is clamped to [min, max]. For scroll 50, delta
            // 80 and min 0, the value becomes -30 and is raised to 0. If min exceeds max, a value
            // below min becomes min, and max is checked only otherwise.
            int value = scroll - delta;

            if (min > value)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }

            return value;
        }

        /// <summary>
        /// 対象の長方形領域と画面倍率に従って、画面上端の回転ハンドルの終点座標を算出します。
        /// </summary>
        /// <param name="rect">配置オブジェクトの描画エリアの矩形</param>
        /// <param name="scale">描画エリアの画面倍率</param>
        /// <returns>引数の矩形と画面倍率に沿った回転ハンドルの終点座標</returns>
        public static Point GetRotationHandleEndPoint(Rect rect, double scale)
        {
            // Dividing the offset by scale keeps the handle at the same on-screen distance from
            // the top edge at any zoom, so at scale 2 the offset in rect coordinates is halved. X
            // is the horizontal midpoint of rect.
            var margin = ObjectHandleHelper.RotationHandleOffsetY / scale;

            return new Point((rect.Left + rect.Right) / 2, rect.Top + margin);
        }

        /// <summary>
        /// 対象の長方形領域と回転ハンドルの大きさ・画面倍率に従って、画面上端の回転ハンドルに対する長方形領域を算出します。
        /// </summary>
        /// <param name="rect">配置オブジェクトの描画エリアの矩形</param>
        /// <param name="scale">描画エリアの画面倍率</param>
        /// <returns>配置オブジェクトの描画エリアに沿った回転ハンドルの矩形</returns>
        public static Rect GetRotationHandleRect(Rect rect, double scale)
        {
            // Unlike the offset, the square's size is not divided by scale. Its left edge (Left +
            // Right - size) / 2 centres it horizontally. Subtracting size / 2 from the
            // top-plus-offset centres it vertically on the point from GetRotationHandleEndPoint.
            var size = ObjectHandleHelper.HandleSize;
            var width = size;
            var height = size;
            var margin = ObjectHandleHelper.RotationHandleOffsetY / scale;

            return new Rect((rect.Left + rect.Right - width) / 2, rect.Top + margin - (size / 2), width, height);
        }

        /// <summary>
        /// 対象の長方形領域の座標から回転ハンドルとのハンドルの線分の始点となる座標を取得します。
        /// </summary>
        /// <param name="rect">配置オブジェクトの描画エリアの矩形</param>
        /// <param name="scale">描画エリアの画面倍率</param>
        /// <returns>配置オブジェクトの描画エリアの矩形に沿った回転ハンドルの線分始点の座標</returns>
        public static Point GetRotationHandleStartPoint(Rect rect, double scale)
        {
            // The handle line starts at the midpoint of the rect's top edge and runs to
            // GetRotationHandleEndPoint.
            return new Point((rect.Left + rect.Right) / 2, rect.Top);
        }

        /// <summary>
        /// 現在選択中の配置オブジェクトのうち、指定した座標を領域に含む移動可能な配置オブジェクトを取得します。
        /// </summary>
        /// <param name="context">編集画面の ViewModel</param>
        /// <param name="positionX">判定する X 座標</param>
        /// <param name="positionY">判定する Y 座標</param>
        /// <returns>座標を含む配置オブジェクトの ViewModel または 該当なしで null</returns>
        public static IGraphicObjectViewModel GetSelectedItem(ScreenEditorViewModel context, double positionX, double positionY)
        {
            // 選択されているオブジェクトの点数
            var selectPoint = context.SelectedObjects.Count;

            // SelectedX1 and SelectedY1 use the same index i as SelectedObjects, so all three
            // lists must stay aligned and be at least as long as the selection. The first
            // non-null, movable item whose rectangle contains the point wins. Null and non-movable
            // items are skipped.
            for (int i = 0; i < selectPoint; i++)
            {
                // 選択されているオブジェクトのビューモデルを取得する
                var selectedItem = context.SelectedObjects[i];

                // オブジェクトの存在確認及び配置オブジェクトの移動可否の確認
                if (selectedItem != null && selectedItem.IsMovable)
                {
                    // The rectangle takes its position from the stored selection coordinates, not
                    // from the item itself, and takes its size from ActualWidth and ActualHeight.
                    var rect = new System.Windows.Rect(
                         context.SelectedX1[i],
                         context.SelectedY1[i],
                         selectedItem.ActualWidth,
                         selectedItem.ActualHeight);

                    // Rect.Contains counts points on the edges as inside.
                    if (rect.Contains((double)positionX, (double)positionY))
                    {
                        return selectedItem;
                    }
                }
            }

            // Null means no movable selected item covers the point.
            return null;
        }
    }
}
