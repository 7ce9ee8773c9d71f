/*
 * Contract for managing a current edit executor. SetExecutor builds one from a model, its view
 * model and a parameter dictionary, and HasExecutor and ClearExecutor query and drop it. The
 * manager mirrors the executor's Name, State and mouse methods, but ClickMouseButton here returns
 * the resulting state.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.Models.AdvancedEditExecutor;

namespace BRASANO.MiviTia.Interfaces.AdvancedEditExecutor
{
    public interface IAdvancedEditManager
    {
        bool HasExecutor { get; }

        string Name { get; }

        AdvancedEditState State { get; }

        void ClearExecutor();

        AdvancedEditState ClickMouseButton(Point point, IHostContainer hostContainer, MouseButtonEventArgs e);

        void MoveMouse(Point point, IHostContainer hostContainer);

        void SetExecutor(IPropertyObject model, IGraphicObjectViewModel obj, IDictionary<string, object> parameters);

        void SetUndoRedoStack(IUndoRedoStack undoRedoStack);
    }
}
