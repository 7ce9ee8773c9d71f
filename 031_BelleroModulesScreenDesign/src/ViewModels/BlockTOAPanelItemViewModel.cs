/*
 * Keeps a screen's block token tree in two forms: the model tree in modelNode, and a view-model
 * tree in rootNode that BlockViewModelFactory builds from it. Each edit records whole-tree
 * snapshots. AddAction, DeleteAction and the RootNode setter each build an old and a new TokenNode
 * copy and push an UpdateCommand to the shared undo group, with this object as its processor. Undo
 * and Redo copy a snapshot back into modelNode, rebuild the view-model tree, revalidate and mark
 * the screen modified. View-model tokens are disposed whenever the view tree is replaced, and
 * Dispose releases both trees.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels
{
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.Infrastructure.Interfaces.TOA;
    using Microsoft.Practices.Prism.Mvvm;
    using BRASANO.MiviTia.GraphicsDrawing;
    using BRASANO.MiviTia.Interfaces.Internal;
    using System;
    using System.Collections;
    using static System.FormattableString;
    using System.Linq;
    using System.Windows;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Services;
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.Modules.ScreenDesign.ViewModels.TOA;

    public sealed class BlockTOAPanelItemViewModel : BindableBase, IUndoProcessor<string, TokenNode>, IDisposable
    {
        private IUndoRedoGroup _undoGroup;

        /// <summary>
        /// Set by AddAction and cleared by the next StackUpdateCommand, so only the first RootNode
        /// assignment after an add can ask to merge with the add's command.
        /// </summary>
        private bool addedToken;

        private TokenNode modelNode;

        private IBlockToaPanelViewModel parentViewModel;

        private TokenNode rootNode;

        private Point selectedPoint;

        public BlockTOAPanelItemViewModel(IUndoRedoGroup undoGroup, TokenNode node, IBlockToaPanelViewModel viewModel)
        {
            _undoGroup = undoGroup;
            modelNode = node;
            parentViewModel = viewModel;
        }

        public TokenNode ModelNode
        {
            get
            {
                return modelNode;
            }
        }

        public TokenNode RootNode
        {
            get
            {
                return rootNode;
            }

            // Writes an assigned view-model tree back as a model snapshot. oldModel holds the
            // current model's children and newModel is rebuilt from the assigned tree by
            // CreateFromViewModel. The pair is pushed as one undo step, and modelNode itself is
            // not changed here.
            set
            {
                // The tokens of the outgoing tree are disposed before rootNode takes the new
                // value.
                DisposeViewModel();

                SetProperty(ref rootNode, value);

                TokenNode oldModel = new TokenNode();
                oldModel.Screen = modelNode.Screen;
                foreach (var child in modelNode.Children)
                {
                    oldModel.AddChild(child);
                }

                TokenNode newModel = new TokenNode();
                newModel.Screen = modelNode.Screen;
                CreateFromViewModel(rootNode, newModel, _undoGroup);
                StackUpdateCommand(oldModel, newModel);
            }
        }

        public Point SelectedPoint
        {
            get
            {
                return selectedPoint;
            }

            set
            {
                selectedPoint = value;
                OnPropertyChanged(() => SelectedPoint);
            }
        }

        /// <summary>
        /// Maps a view-model tree to model form. Each AbstractBlockViewModel yields a clone of its
        /// Token that carries the block's Left and Top. Any other token becomes null, but the node
        /// structure is still copied.
        /// </summary>
        public static void CreateFromViewModel(TokenNode viewModel, TokenNode model, IUndoRedoGroup undoGroup)
        {
            PrototypeCreate(viewModel, model, undoGroup, x =>
            {
                var result = (x as AbstractBlockViewModel)?.Token.Clone();
                if (result == null)
                {
                    return null;
                }

                result.Left = x.Left;
                result.Top = x.Top;
                return result;
            });
        }

        /// <summary>
        /// Records the adding of token as a new top-level child. Both snapshots are copies of
        /// ModelNode, and only the new one gets the token. ModelNode itself is not changed here;
        /// Redo and Undo are where a snapshot reaches it. The description joins type with the token
        /// type of token's first child, so type "Add" with a first child of type X gives "Add X".
        /// </summary>
        public void AddAction(TokenNode token, string type, bool isMarge = false)
        {
            addedToken = true;
            var old = new TokenNode();
            var newModel = new TokenNode();
            ModelNode.CloneAllNodes(old);
            ModelNode.CloneAllNodes(newModel);
            newModel.AddChild(token);
            var command = new UpdateCommand<string, TokenNode>(this, string.Empty, old, newModel);
            command.Description = Invariant($"{type} {token.Children.FirstOrDefault()?.ToTokenNode()?.Token?.Type.ToString()}");
            _undoGroup.Push(command, isMarge, true);
        }

        /// <summary>
        /// Replaces modelNode's children with those of a CloneAllNodes copy of value rather than
        /// with value's own nodes, then refreshes parent links. The modelNode instance and its
        /// Screen stay the same.
        /// </summary>
        public void CloneModelNode(TokenNode value)
        {
            var node = new TokenNode();
            value.CloneAllNodes(node);
            modelNode.ClearChildren();
            foreach (var item in node.Children.OfType<TokenNode>())
            {
                modelNode.AddChild(item);
            }

            modelNode.UpdateParentNode();
        }

        /// <summary>
        /// Removes node from ModelNode directly, unlike AddAction, and pushes the before and after
        /// snapshots. Returns true only when the removal is refused. It returns false for a null or
        /// parentless node and after a completed delete.
        /// </summary>
        public bool DeleteAction(TokenNode node, string type)
        {
            if (node == null || node.Parent == null)
            {
                return false;
            }

            var oldModel = new TokenNode();
            var newModel = new TokenNode();
            ModelNode.CloneAllNodes(oldModel);
            var parent = node.Parent.ToTokenNode();
            var index = parent.Children.IndexOf(node);
            var parentToken = parent.ToTokenNode().Token;
            // Here node sits in a top-level group. When there is a single group, its first element
            // is never removed: with one group [a, b], deleting a is refused but deleting b
            // succeeds. A group left empty by the removal is removed as well.
            if (parent.Parent == ModelNode)
            {
                if (ModelNode.Children.Count == 1 && index == 0)
                {
                    return true;
                }

                parent.RemoveChild(parent.Children[index]);
                if (parent.Children.Count == 0)
                {
                    node.Parent.RemoveOwn();
                }
            }
            else if (parentToken != null)
            {
                // Other parent tokens decide for themselves how a child is removed; parent is
                // passed by ref and may be replaced.
                parentToken.HandleDeleteChildren(node, ref parent, index);
            }
            else
            {
                parent.RemoveChild(parent.Children[index]);
            }

            ModelNode.CloneAllNodes(newModel);
            // Unsubscribes events and clears errors on the tokens reachable from the pre-delete
            // snapshot.
            foreach (var item in oldModel.Flatten())
            {
                if (item.Token != null)
                {
                    (item.Token as IPropertyObjectSelectToken)?.UnsubscribeEvents();
                    (item.Token as ITokenValidate)?.ClearError();
                }
            }

            var command = new UpdateCommand<string, TokenNode>(this, string.Empty, oldModel, newModel);
            command.Description = Invariant($"{type}  {node?.Token?.Type.ToString()}");
            _undoGroup.Push(command, false, true);
            return false;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Rebuilds rootNode from modelNode through the factory after disposing the previous view
        /// tokens. Callers that raise the change notification themselves pass false.
        /// </summary>
        public void MapModelToViewModel(bool needNotify = true)
        {
            DisposeViewModel();

            rootNode = new TokenNode();
            CreateFromModel(modelNode, rootNode, _undoGroup);

            if (needNotify)
            {
                NotifyRootNodeChanged();
            }
        }

        /// <summary>
        /// Both directions receive a full snapshot to restore, so they share UndoRedo; the key is
        /// unused.
        /// </summary>
        public void Redo(string key, TokenNode value)
        {
            UndoRedo(value);
        }

        public void Undo(string key, TokenNode value)
        {
            UndoRedo(value);
        }

        private static void CreateFromModel(TokenNode model, TokenNode viewModel, IUndoRedoGroup undoGroup)
        {
            PrototypeCreate(model, viewModel, undoGroup, CreateViewModel);
        }

        private static IToken CreateViewModel(IToken token)
        {
            var viewModelToken = BlockViewModelFactory.Create(token);
            viewModelToken.Left = token.Left;
            viewModelToken.Top = token.Top;
            return viewModelToken;
        }

        /// <summary>
        /// Copies src's shape into dst, converting each non-null token with createFunc and giving
        /// AbstractBlockViewModel results the undo group. All empty children are added first so
        /// indexes line up, then each pair is filled recursively. A child that is not a TokenNode
        /// keeps its empty placeholder. dst must start without children, otherwise dst.Children[i]
        /// points at older nodes.
        /// </summary>
        private static void PrototypeCreate(TokenNode src, TokenNode dst, IUndoRedoGroup undoGroup, Func<IToken, IToken> createFunc)
        {
            if (src.Token != null)
            {
                dst.Token = createFunc(src.Token);
                if (dst.Token is AbstractBlockViewModel c)
                {
                    c.UndoRedoGroup = undoGroup;
                }
            }

            if (src.Children != null)
            {
                for (int i = 0; i < src.Children.Count(); ++i)
                {
                    dst.AddChild(new TokenNode());
                }

                for (int i = 0; i < src.Children.Count(); ++i)
                {
                    var srcNode = src.Children[i] as TokenNode;
                    var dstNode = dst.Children[i] as TokenNode;

                    if (srcNode != null && dstNode != null)
                    {
                        PrototypeCreate(srcNode, dstNode, undoGroup, createFunc);
                    }
                }
            }
        }

        /// <summary>
        /// Runs Validate(false) on every token in the tree.
        /// </summary>
        private static void ValidateNode(TokenNode node)
        {
            foreach (var item in node.Flatten().Where(x => x.Token != null).Select(x => x.Token))
            {
                item.Validate(false);
            }
        }

        /// <summary>
        /// Disposes the view-model tokens, then every disposable model token, and notifies the view
        /// that RootNode is now null.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeViewModel();
                this.DisposeNode(modelNode);
                rootNode = null;
                OnPropertyChanged(() => RootNode);
            }
        }

        private void DisposeNode(TokenNode node)
        {
            foreach (var item in node.Flatten().Where(x => x.Token != null).Select(x => x.Token as IDisposable))
            {
                item?.Dispose();
            }
        }

        private void DisposeViewModel()
        {
            if (rootNode == null)
            {
                return;
            }

            foreach (var item in rootNode.FlattenExceptNull().Select(x => x.Token).OfType<IDisposable>())
            {
                item.Dispose();
            }
        }

        private void NotifyRootNodeChanged()
        {
            OnPropertyChanged(() => RootNode);
        }

        private void StackMoveCommand(TokenNode oldModel, TokenNode newModel)
        {
            var command = new UpdateCommand<string, TokenNode>(this, string.Empty, oldModel, newModel);
            command.Description = Invariant($"Move Block {parentViewModel?.SelectedName}");
            _undoGroup.Push(command, false, true);
        }

        /// <summary>
        /// After an AddAction, and while the active undo stack is not empty, the layout update is
        /// pushed with merging requested so it can join the add's step; otherwise it becomes a
        /// plain move step. Both carry the description "Move Block" plus the parent's selected
        /// name.
        /// </summary>
        private void StackUpdateCommand(TokenNode oldModel, TokenNode newModel)
        {
            if (addedToken && _undoGroup.ActiveUndoStack.Count > 0)
            {
                var command = new UpdateCommand<string, TokenNode>(this, string.Empty, oldModel, newModel);
                command.Description = Invariant($"Move Block {parentViewModel?.SelectedName}");
                _undoGroup.Push(command, true, true);
            }
            else
            {
                StackMoveCommand(oldModel, newModel);
            }

            addedToken = false;
        }

        /// <summary>
        /// Errors are cleared while the current tokens are still in ModelNode. Then the snapshot is
        /// copied in, the view tree is rebuilt and announced, the new model is validated, the
        /// selection is reset, and the parent's current screen is marked modified.
        /// </summary>
        private void UndoRedo(TokenNode value)
        {
            // reset validation
            foreach (var item in this.ModelNode.Flatten().Where(tokenNode => tokenNode.Token != null).Select(node => node.Token))
            {
                (item as ITokenValidate)?.ClearError();
            }

            this.CloneModelNode(value);
            this.MapModelToViewModel();
            ValidateNode(modelNode);
            parentViewModel.ResetSelectedToken();
            ScreenGeneratorHelper.Instance.AddModifiedScreen(parentViewModel?.CurrentScreen);
        }
    }
}
