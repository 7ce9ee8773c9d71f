/*
 * Holds static event handlers for cells of the Xceed DataGrid. On mouse leave, or on a Tab
 * key-down, a cell that is being edited receives a synthetic Return key-down raised on it, and
 * then editing is started again. Senders that are not a DataCell are ignored.
 */
namespace Bellero.CommonControls.Utility
{
    using System;
    using System.Windows.Input;
    using Bellero.Utilities;
    using Xceed.Wpf.DataGrid;
    using Bellero.Logging.Services;
    using System.Windows;

    /// <summary>
    /// WPFDataGridのマウスアクションを実装するクラス
    /// </summary>
    [CoverageExcludeAttribute]
    public static class MouseActionUtility
    {
        /// <summary>
        /// マウスがセルから離れた場合はEnterキーを実行する
        /// </summary>
        /// <param name="sender">イベント送信者</param>
        /// <param name="args">イベント引数</param>
        public static void DataGridCell_MouseLeave(object sender, System.Windows.RoutedEventArgs args)
        {
            DataCell target = sender as DataCell;

            // コンバートチェック
            if (target != null)
            {
                SimulateEnterKey(target);
            }
        }

        /// <summary>
        ///  データグリッドにてTabキーを押下した場合はEnterキーを実行する。
        /// </summary>
        /// <param name="sender">イベント送信者</param>
        /// <param name="e">KeyEventArgs</param>
        public static void TabEventOnDataCell(object sender, KeyEventArgs e)
        {
            // Other keys are ignored; e.Handled is not set, so the Tab press still continues its
            // normal routing after the synthetic Return.
            if (e.Key == Key.Tab)
            {
                DataCell target = sender as DataCell;

                // コンバートチェック
                if (target != null)
                {
                    SimulateEnterKey(target);
                }
            }
        }

        /// <summary>
        /// 編集中のセルにEnterキーを実行する
        /// </summary>
        /// <param name="target">マウスアクションの対象となるセル</param>
        private static void SimulateEnterKey(DataCell target)
        {
            try
            {
                // KeyEventArgs needs a presentation source, so nothing is raised when no source
                // has the keyboard; cells not in edit mode are skipped too.
                if ((Keyboard.PrimaryDevice.ActiveSource != null) && target.IsBeingEdited)
                {
                    // Setting RoutedEvent to KeyDownEvent is required before RaiseEvent and makes
                    // the cell's key handlers see a Return press with timestamp 0; BeginEdit then
                    // puts the cell back into edit mode.
                    target.RaiseEvent(new System.Windows.Input.KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Return) { RoutedEvent = System.Windows.Input.Keyboard.KeyDownEvent });
                    target.BeginEdit();
                }
            }
            catch (InvalidOperationException invalidOperationException)
            {
                // Only InvalidOperationException from raising the event or from BeginEdit is
                // logged and swallowed; other exception types propagate to the caller.
                LogService.LogError(invalidOperationException);
            }
        }
    }
}
