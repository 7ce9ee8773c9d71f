/*
 * Exposes a cross-reference search's name, searching state and jump target, with cancel, clear and
 * command refresh operations.
 */
using System.Diagnostics.CodeAnalysis;

namespace Bellero.Modules.ScreenDesign.ViewModels.CrossReference;
public interface ICrossReferenceViewModel
{
    bool IsSearching { get; }
    ReferenceItemViewModel? JumpTo { get; }
    string Name { get; }
    void CancelSearch();
    void Clear();
    void UpdateSearchCommand();
}
