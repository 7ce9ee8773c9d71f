/*
 * Contract for one disposable edit operation. It is driven by mouse clicks and moves against a
 * host container and ends by Commit or Rollback. State reports its progress, and SetUndoRedoStack
 * supplies its undo stack. Clicks come either as raw MouseButtonEventArgs or as a
 * MouseButtonContext.
 */
using System;
using System.Windows;
using System.Windows.Input;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.Models.AdvancedEditExecutor;

namespace BRASANO.MiviTia.Interfaces.AdvancedEditExecutor
{
    public interface IAdvancedEditExecutor : IDisposable
    {
        string Name { get; }

        AdvancedEditState State { get; }

        void ClickMouseButton(Point point, IHostContainer hostContainer, MouseButtonEventArgs e);

        void ClickMouseButton(Point point, IHostContainer hostContainer, MouseButtonContext context);

        void Commit(IHostContainer hostContainer);

        void MoveMouse(Point point, IHostContainer hostContainer);

        void Rollback();

        void SetUndoRedoStack(IUndoRedoStack undoRedoStack);
    }
}
