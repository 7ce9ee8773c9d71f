/*
 * Adds a comment panel to trigger blocks: the width, the added and open flags and the text are
 * read from and written straight to the wrapped token, and each setter raises its own change
 * notice. The open and close commands set both flags together and record the change to
 * IsCommentAdded on the block's undo group. Text edits are recorded there too, through one helper
 * that builds update commands stamped with the current time in milliseconds.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.Modules.ScreenDesign.ViewModels.TOA.UndoableCommands;
using Microsoft.Practices.Prism.Commands;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public abstract class AbstractTriggerBlockViewModel : AbstractBlockViewModel
    {
        public AbstractTriggerBlockViewModel(AbstractToken token)
            : base(token)
        {
            OpenCommentCommand = new DelegateCommand(ExecuteOpenCommand);
            CloseCommentCommand = new DelegateCommand(ExecuteCloseCommand);
        }

        public ICommand CloseCommentCommand { get; set; }

        public double CommentWidth
        {
            get { return Model.CommentWidth; }
            set
            {
                Model.CommentWidth = value;
                OnPropertyChanged("CommentWidth");
            }
        }

        public bool IsCommentAdded
        {
            get { return Model.IsCommentAdded; }
            set
            {
                Model.IsCommentAdded = value;
                OnPropertyChanged("IsCommentAdded");
            }
        }

        public bool IsCommentOpen
        {
            get { return Model.IsCommentOpen; }
            set
            {
                Model.IsCommentOpen = value;
                OnPropertyChanged("IsCommentOpen");
            }
        }

        public ICommand OpenCommentCommand { get; set; }

        public string Text
        {
            get { return Model.Text; }
            set
            {
                // The old value is read before the model is overwritten so that the undo command
                // can restore it.
                var oldValue = Model.Text;

                // Only non-empty text that differs from the stored text is recorded for undo.
                // Clearing the text, or writing the same text, changes the model without an undo
                // entry: "a" to "ab" pushes a command with old "a" and new "ab", while "ab" to ""
                // pushes none.
                if (!string.IsNullOrEmpty(value) && Model.Text != value)
                {
                    UndoRedoStack(nameof(Text), oldValue, value, true);
                }

                Model.Text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        private AbstractToken Model
        {
            // Casts to AbstractToken, which the token already is, so the comment values are stored
            // on the token itself.
            get { return GetModel<AbstractToken>(); }
        }

        private void ExecuteCloseCommand()
        {
            // The flags are cleared first, then one undo command records IsCommentAdded going from
            // true to false; IsCommentOpen gets no undo entry of its own.
            IsCommentAdded = false;
            IsCommentOpen = false;
            UndoRedoStack(nameof(IsCommentAdded), true, false);
        }

        private void ExecuteOpenCommand()
        {
            IsCommentAdded = true;
            IsCommentOpen = true;
            // Starting with empty text skips the Text setter's undo step, so opening records only
            // the IsCommentAdded command below.
            Text = string.Empty;
            UndoRedoStack(nameof(IsCommentAdded), false, true);
        }

        private void UndoRedoStack(string propertyName, object oldValue, object newValue, bool isTextChangesUpdate = false)
        {
            // Milliseconds since the DateTime epoch, found by dividing ticks by
            // TicksPerMillisecond (10,000).
            long currentTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            // The last entry of the parent node's Ancestors() is the same value the base class
            // passes to its undo commands; a null anywhere along the chain yields null rather than
            // throwing.
            var undoRedoStack = Token?.ParentNode?.Ancestors()?.LastOrDefault();
            TOAUpdatePropertyCommand command;
            // Text edits use the overload without this view model, and flag changes also pass the
            // view model; both mark the change as not impacted.
            if (isTextChangesUpdate)
            {
                command = new TOAUpdatePropertyCommand(
                                               undoRedoStack,
                                               Token,
                                               propertyName,
                                               oldValue,
                                               newValue,
                                               false,
                                               currentTime);
            }
            else
            {
                command = new TOAUpdatePropertyCommand(
                                               undoRedoStack,
                                               Token,
                                               this,
                                               propertyName,
                                               oldValue,
                                               newValue,
                                               false,
                                               currentTime);
            }

            // With no undo group nothing is recorded, but the property change has already been
            // applied.
            UndoRedoGroup?.Push(command, true, false);
        }
    }
}
