/*
 * Carries the data for one undoable language table edit. The action, the service that performs it
 * and the affected ids are fixed at construction. The remaining settable fields describe old and
 * new values, columns, languages and regions.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.Infrastructure.Defines;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    public class LanguageUndoableCommandArgs
    {
        public UndoableAction Action { get; private set; }

        public List<int> Ids { get; private set; }

        public bool IsOnlyViewModelChange { get; set; }

        public bool IsRegion { get; set; }

        public bool IsUnderPropertyCollection { get; set; }

        public LanguageTableViewModel LanguageViewModel { get; set; }

        public object NewValue { get; set; }

        public object OldValue { get; set; }

        public string PropertyName { get; set; }

        public int RegionID { get; set; }

        public int TextID { get; set; }

        public bool RegionProperties { get; set; }
        public bool TextProperties { get; set; }

        public ILanguageService Service { get; private set; }

        public int SourceColumn { get; set; }

        public string SourceLanguage { get; set; }

        public int TargetColumn { get; set; }

        public string TargetLanguage { get; set; }

        public string ViewModelPropertyName { get; set; }

        /// <summary>
        /// The ids list is kept by reference, so later changes to the caller's list show through
        /// Ids.
        /// </summary>
        public LanguageUndoableCommandArgs(UndoableAction action, ILanguageService variableService, List<int> ids)
        {
            Action = action;
            Service = variableService;
            Ids = ids;
            IsRegion = false;
            PropertyName = string.Empty;
            OldValue = null;
            NewValue = null;
            // Only a font change is flagged as affecting the property collection, and every other
            // action starts with this flag false.
            if (action == UndoableAction.ChangeFont)
            {
                IsUnderPropertyCollection = true;
            }
            else
            {
                IsUnderPropertyCollection = false;
            }
            ViewModelPropertyName = string.Empty;
            IsOnlyViewModelChange = false;
            LanguageViewModel = null;
            TextProperties = false;
            RegionProperties = false;
            // TextID, SourceColumn and TargetColumn are not set here and keep the int default of
            // zero.
            RegionID = 0;
            SourceLanguage = string.Empty;
            TargetLanguage = string.Empty;
        }
    }
}
