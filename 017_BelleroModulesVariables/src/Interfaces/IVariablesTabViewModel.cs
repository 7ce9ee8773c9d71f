/*
 * Contract for a variables tab that can be selected, loaded from a variable universe item,
 * deactivated and cleaned up; it also supports copy-paste, undo, delete and disposal.
 */
using System;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Variables;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Modules.Variables.Interfaces
{
    public interface IVariablesTabViewModel : IDisposable, ICopyPaste, IUndoable, IDelete
    {
        bool IsSelected { get; set; }

        VariableUniverseItems ItemType { get; set; }

        void SetObjectModels();

        void CleanUp();

        void Deactivate();

        void LoadData(IVariableUniverseItem variableUniverseItem);
    }
}
