/*
 * Records one property change on a token, or on a block view model, as an undoable step that
 * writes the old value back on undo and the new value on redo through reflection. The target token
 * is stored as its index in the flattened tree under root and is looked up again each time it is
 * needed. Later edits to the same property of the same token within the merge interval fold into
 * this command. Commands flagged as impacted are attached instead and undone after this command's
 * own undo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA.UndoableCommands
{
    public class TOAUpdatePropertyCommand : UndoableCommand
    {
        /// <summary>
        /// MergeWith compares the gap between two updatedTime values against this; for example,
        /// times 5000 and 5600 differ by 600, which is under 1000, so they merge.
        /// </summary>
        private const int MERGE_ACCEPTANCE_INTERVAL = 1000;
        private AbstractBlockViewModel _viewModel;
        private bool _isDirectTokenUndoRedo = true;
        /// <summary>
        /// Impacted commands absorbed by MergeWith, undone in the order they were added.
        /// </summary>
        private IList<TOAUpdatePropertyCommand> impactedCommand;
        private bool isImpacted;
        private object newValue;
        private object oldValue;
        /// <summary>
        /// Index of the token's node in the flattened tree, taken once at construction.
        /// </summary>
        private int position;
        private PropertyInfo propertyInfo;
        private string propertyName;
        private TokenNode root;
        private long updatedTime;

        public TOAUpdatePropertyCommand(TokenNode root, IToken token, string propertyName, object oldValue,
            object newValue, bool isImpacted = false, long updatedTime = 0L)
        {
            Description = FormattableString.Invariant($"{token.Type} {propertyName} Changed");
            this.propertyName = propertyName;
            this.oldValue = oldValue;
            this.newValue = newValue;
            var tokenType = token.GetType();
            // Looked up on the token's runtime type; if it has no such property, propertyInfo is
            // null and undo and redo set nothing.
            propertyInfo = tokenType.GetProperty(propertyName);
            this.isImpacted = isImpacted;
            impactedCommand = new List<TOAUpdatePropertyCommand>();
            this.updatedTime = updatedTime;
            this.root = root;

            var nodes = AllTokenNodes;
            var node = nodes.ToList().FirstOrDefault(x => x.Token == token);
            position = nodes.IndexOf(node);
        }

        public TOAUpdatePropertyCommand(TokenNode root, IToken token, AbstractBlockViewModel viewModel,
            string propertyName, object oldValue,
            object newValue, bool isImpacted = false, long updatedTime = 0L)
        {
            Description = FormattableString.Invariant($"{token.Type} {propertyName} Changed");
            this.propertyName = propertyName;
            this.oldValue = oldValue;
            this.newValue = newValue;
            var viewModelType = viewModel.GetType();
            _viewModel = viewModel;
            // Here the property is looked up on the view model's type, because undo and redo write
            // to the view model rather than the token.
            propertyInfo = viewModelType.GetProperty(propertyName);
            this.isImpacted = isImpacted;
            impactedCommand = new List<TOAUpdatePropertyCommand>();
            this.updatedTime = updatedTime;
            this.root = root;

            var nodes = AllTokenNodes;
            var node = nodes.ToList().FirstOrDefault(x => x.Token == token);
            position = nodes.IndexOf(node);

            _isDirectTokenUndoRedo = false;
        }

        /// <summary>
        /// The tree is flattened again on every access; a null root yields an empty list.
        /// </summary>
        private IList<TokenNode> AllTokenNodes => root?.Flatten()?.ToList() ?? new List<TokenNode>();

        /// <summary>
        /// The token is found by position, so this depends on the tree's node order.
        /// </summary>
        private IToken TargetToken => AllTokenNodes.Skip(position).FirstOrDefault()?.Token;

        public override bool MergeWith(UndoableCommand cmd)
        {
            if (!(cmd is TOAUpdatePropertyCommand other))
            {
                return false;
            }

            // Only this command's newValue and time move forward, and oldValue stays as it was, so
            // one undo returns to the value before the first merged edit.
            if (TargetToken == other.TargetToken && other.updatedTime - updatedTime < MERGE_ACCEPTANCE_INTERVAL &&
                propertyName == other.propertyName && !isImpacted)
            {
                updatedTime = other.updatedTime;
                newValue = other.newValue;
                return true;
            }
            else if (other.isImpacted)
            {
                impactedCommand.Add(other);
                return true;
            }

            return false;
        }

        protected override void ConcreteRedo()
        {
            // SuppressStack is raised only around the set and lowered right after it.
            TargetToken.SuppressStack = true;
            propertyInfo?.SetValue(_isDirectTokenUndoRedo ? TargetToken : _viewModel, newValue);
            TargetToken.SuppressStack = false;
        }

        protected override void ConcreteUndo()
        {
            TargetToken.SuppressStack = true;
            propertyInfo?.SetValue(_isDirectTokenUndoRedo ? TargetToken : _viewModel, oldValue);
            TargetToken.SuppressStack = false;
            // Impacted commands are undone with Undo(false) only after this command has restored
            // its own old value.
            foreach (var command in impactedCommand)
            {
                command.Undo(false);
            }
        }
    }
}
