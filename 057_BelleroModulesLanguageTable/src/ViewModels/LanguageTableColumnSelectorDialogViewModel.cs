/*
 * Column selector dialog that labels each column with the LanguageTableItem name when the header
 * is one, otherwise with the header's string form.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    public class LanguageTableColumnSelectorDialogViewModel : ColumnSelectorDialogViewModel
    {
        public override ColumnInfo CreateColumnInfo(object header, bool isVisible, int displayIndex, object id, bool showAlways = false)
        {
            return new ColumnInfo(((header as LanguageTableItem)?.Name ?? header?.ToString()), isVisible, displayIndex, id, showAlways);
        }
    }
}
