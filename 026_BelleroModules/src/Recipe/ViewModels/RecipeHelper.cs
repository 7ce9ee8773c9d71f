/*
 * Turns one property change into an undoable command for the recipe module. The caller's args are
 * filled in with the property name and with both values after UndoRedoHelper.GetValueData has
 * processed them. The same processed values also build the command's description, which reads as
 * name, property, a localized "changed to" text, then the new value.
 */
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.Recipe.RecipeUndoableCommands;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Text;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Recipe.ViewModels
{
    public sealed class RecipeHelper
    {
        public static RecipeUndoableCommand PushPropertyChangedUndoableCommand(string propertyName, object oldValue, object newValue, bool isNameProperty, RecipeUndoableCommandArgs args, string modelName)
        {
            // The caller's args object is changed in place, and the new command is then built from
            // it.
            args.PropertyName = propertyName;

            object oldValueClone = UndoRedoHelper.GetValueData(oldValue);
            object newValueClone = UndoRedoHelper.GetValueData(newValue);

            args.oldValue = oldValueClone;
            args.newValue = newValueClone;

            RecipeUndoableCommand undoableCommand = new RecipeUndoableCommand(args);

            StringBuilder sb = new StringBuilder();

            // If the changed property is the name, the old name labels the entry instead of
            // modelName. For example, renaming "Dough" to "Bread" through property "Name" gives
            // "Dough Name <changed to> Bread".
            if (isNameProperty)
            {
                sb.Append(oldValueClone);
            }
            else
            {
                sb.Append(modelName);
            }

            sb.Append(" ");
            sb.Append(propertyName);
            sb.Append(" ");
            // The localization key is the main assembly prefix joined directly to the ChangedTo
            // key.
            sb.Append(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.ChangedTo));
            sb.Append(" ");
            sb.Append(newValueClone);

            undoableCommand.Description = sb.ToString();

            return undoableCommand;
        }
    }
}
