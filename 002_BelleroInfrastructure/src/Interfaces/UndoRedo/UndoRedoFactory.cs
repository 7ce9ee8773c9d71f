/*
 * Keeps one undo/redo stack per module and stack type, created on first request, so every caller
 * asking for the same pair receives the same stack instance. Clearing a module empties the undo
 * and redo collections of its stacks in place, so references that callers hold stay in use. Clear
 * instead drops all stacks, so later requests get new ones.
 */
using System.Collections.Generic;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Utilities;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Infrastructure.Interfaces.UndoRedo
{
    public class UndoRedoFactory : IUndoRedoFactory
    {
        /// <summary>
        /// The outer key is the module and the inner key the stack type; each inner dictionary is
        /// created together with its first stack.
        /// </summary>
        private IDictionary< UndoableModule, IDictionary<UndoRedoStackType, IUndoRedoStack>> mUndoredoStacks;

        public UndoRedoFactory()
        {
            mUndoredoStacks = new Dictionary<UndoableModule, IDictionary<UndoRedoStackType, IUndoRedoStack>>();
        }

        /// <summary>
        /// Common function to clear all the UR stacks
        /// </summary>
        public void Clear()
        {
            // Emptying the inner dictionaries only forgets the stacks; stack objects already
            // handed out keep their contents.
            foreach (IDictionary<UndoRedoStackType, IUndoRedoStack> undoRedoStacks in mUndoredoStacks.Values)
            {
                undoRedoStacks.Clear();
            }

            mUndoredoStacks.Clear();
        }

        /// <summary>
        /// Common function to clear UR Stacks
        /// </summary>
        /// <param name="module"></param>
        public void ClearUndoRedoStack(UndoableModule module, UndoRedoStackType stackType = UndoRedoStackType.None)
        {
            IList<IUndoRedoStack> stack = new List<IUndoRedoStack>();
            // None stands for both the Editor and the Universe stacks. Because GetUndoRedoStack
            // creates missing entries, clearing a module that never had stacks leaves empty ones
            // registered.
            if (stackType == UndoRedoStackType.None)
            {
                IUndoRedoStack editorStacks = GetUndoRedoStack(module, UndoRedoStackType.Editor);
                stack.Add(editorStacks);
                IUndoRedoStack iuItemStacks = GetUndoRedoStack(module, UndoRedoStackType.Universe);
                stack.Add(iuItemStacks);
            }
            else
            {
                IUndoRedoStack stacks = GetUndoRedoStack(module, stackType);
                stack.Add(stacks);
            }

            this.ClearStacks(stack);
        }

        /// <summary>
        /// Common function to get the criteria Undo Redo Stack,If not found creates and returns
        /// </summary>
        /// <param name="module"></param>
        /// <param name="stackType"></param>
        /// <returns></returns>
        public IUndoRedoStack GetUndoRedoStack(UndoableModule module, UndoRedoStackType stackType)
        {
            // Example: the first call for a module with Editor adds the module's dictionary and a
            // new stack, and a later call with Universe adds only the second stack. Repeating
            // either call returns the stored instance.
            if (mUndoredoStacks.TryGetValue(module, out var stackDictionary))
            {
                if (!stackDictionary.TryGetValue(stackType, out _))
                {
                    mUndoredoStacks[module].Add(stackType, new UndoRedoStack());
                }
            }
            else
            {
                mUndoredoStacks.Add(module, new Dictionary<UndoRedoStackType, IUndoRedoStack>());
                mUndoredoStacks[module].Add(stackType, new UndoRedoStack());
            }

            return mUndoredoStacks[module][stackType];
        }

        /// <summary>
        /// Function to clear both Undo Redo stacks
        /// </summary>
        /// <param name="stacks"></param>
        private void ClearStacks(IEnumerable<IUndoRedoStack> stacks)
        {
            // Each stack object is kept and only its two collections are emptied, so callers'
            // references stay valid.
            stacks.ForEach(x =>
            {
                x.UndoStack.Clear();
                x.RedoStack.Clear();
            });
        }
    }
}
