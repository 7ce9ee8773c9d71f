/*
 * Groups several undoable commands into one undo step that redoes them in list order and undoes
 * them in reverse. When another batch is merged in, each incoming command is folded into a
 * matching one already held, found by IsEquals, or else appended. A run of batched edits therefore
 * collapses to one entry per property. Selection targets are gathered from all children.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Undoable command class which synthesizes several properties' update operation.
    /// </summary>
    public class UpdatePropertiesCommand : UndoableCommand
    {
        private IList<UndoableCommand> _commands;

        /// <summary>
        /// Constructor of <see cref="UpdatePropertiesCommand"/> class for batching multiple update operation.
        /// </summary>
        /// <param name="commands">Update op</param>
        public UpdatePropertiesCommand(IList<UndoableCommand> commands, IScreenFocusManager screenFocusManager = null) :base(screenFocusManager)
        {
            this.Description = "Update Additional Handler";

            // The list is kept rather than copied, so commands appended in MergeWith also land in
            // the caller's list.
            _commands = commands;
        }
        /// <summary>
        /// Constructor of <see cref="UpdatePropertiesCommand"/> class for batching multiple update operation.
        /// </summary>
        /// <param name="command">Update op</param>
        public UpdatePropertiesCommand(UndoableCommand command, IScreenFocusManager screenFocusManager = null) : this(new List<UndoableCommand>() { command }, screenFocusManager)
        {
        }

        public override IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
        {
            List<IPropertyObject> results = null;

            foreach (var command in _commands)
            {
                // A child returning null adds nothing, and results stays null until some child
                // yields a list.
                var t = command.GetSelectTargets(undo);
                if (t != null)
                {
                    if (results == null)
                    {
                        results = new List<IPropertyObject>();
                    }
                    results.AddRange(t);
                }
            }

            if (results == null)
            {
                // When no child has targets, null is returned rather than an empty sequence.
                return null;
            }

            // Distinct drops objects selected by more than one child. For example, two property
            // edits on one shape give that shape once.
            return results.Distinct();
        }

        /// <summary>
        /// マージを行います。
        /// </summary>
        /// <param name="cmd">Command instance which is added before</param>
        /// <returns>true : was merged, false : not merged.</returns>
        public override bool MergeWith(UndoableCommand cmd)
        {
            if (cmd is UpdatePropertiesCommand batchCmd)
            {
                foreach (var newCommand in batchCmd._commands)
                {
                    var targetCommand = _commands.FirstOrDefault(x => x.IsEquals(newCommand));
                    if (targetCommand != null)
                    {
                        // The matched child takes the newer command's value through its own
                        // MergeWith. For the single-property commands this keeps the first old
                        // value and takes the latest new value.
                        targetCommand.MergeWith(newCommand);
                    }
                    else
                    {
                        _commands.Add(newCommand);
                    }
                }

                // Any batch is accepted, even one whose children all get appended.
                return true;
            }
            return false;
        }

        //
        // --- protected メソッド ---
        //
        protected override void ConcreteRedo()
        {
            // 順番通りに実行
            var queue = new Queue<UndoableCommand>(_commands);

            while (queue.Any())
            {
                queue.Dequeue().Redo(false);
            }
        }

        protected override void ConcreteUndo()
        {
            // コマンドの逆順で実行
            var stack = new Stack<UndoableCommand>(_commands);

            while (stack.Any())
            {
                stack.Pop().Undo(false);
            }
        }
    }
}
