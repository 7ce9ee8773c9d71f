/*
 * Keeps one BlockTOAPanelItemViewModel per root TokenNode of the screen's RootOperations and turns
 * add, drop, move, drag-copy, paste and delete requests into changes to those panels. The four
 * nested ICommand classes and Paste all end in the private AddAction overload. That overload
 * renames triggers, gives pasted tokens new ids and validates them, then either hands the nodes to
 * an existing panel or builds a new panel and pushes an "Add" UpdateCommand. Delete pushes a
 * "Remove" command, and Undo and Redo replay both keys by inserting into or removing from
 * PanelItemViewModels at a recorded index. A CollectionChanged handler mirrors every insert and
 * remove into ModelNodes, so the screen's model stays in the same order as the panels.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.TOA;
using Bellero.Modules.ScreenDesign.ViewModels.TOA;
using Bellero.SharedInterfaces.Interfaces;
using IDropData = Bellero.Infrastructure.Interfaces.Screens.IDropData;
using Clipboard = Bellero.Infrastructure.Helpers.Clipboard;

#endregion

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    ///     Hosts the block panels of a screen's operations and handles adding, dropping, moving, copying, pasting and
    ///     deleting blocks.
    /// </summary>
    public sealed class BlockToaPanelViewModel : BindableBase, IDelete, IUndoProcessor<string, Tuple<int, BlockTOAPanelItemViewModel>>, ICopyPaste, ITokenCreateInformation, IBlockToaPanelViewModel, IUndoable, IDisposable, IFocusableView
    {
        #region Private Fields

        /// <summary>
        /// Only ResetPi uses this, through Focus, to clear the category and selected models shown
        /// for the current object.
        /// </summary>
        private readonly ISelectedObjectViewModel _selectedObjectViewModel;
        private IEventAggregator aggregator;
        private const int focusRange = 100;

        /// <summary>
        /// Predicates that mark a token as an "aside" block: a trigger, an IfToken or an
        /// IfElseToken. A token that matches any of them gets a default or minimum left of 50
        /// instead of 10 (see UpdateDefaultLocation and GetDropTokenLeft).
        /// </summary>
        private static readonly IList<Func<IToken, bool>> HasAsideBlockTable;
        private ICopyPasteGroup copyPasteGroup;
        private IScreenModel currentScreen;
        private IDeleteGroup deleteGroup;
        private ITargetService externalAccessor;
        /// <summary>
        /// When a screen is given, this is the same collection instance as the screen's
        /// RootOperations, so inserts and removes made by the CollectionChanged handler change the
        /// screen's model directly.
        /// </summary>
        private ObservableCollection<TokenNode> modelNodes;
        /// <summary>
        /// Index i of this collection is kept in step with index i of ModelNodes:
        /// InitializePanelItems builds it in ModelNodes order, and the handler inserts at the same
        /// NewStartingIndex.
        /// </summary>
        private ObservableCollection<BlockTOAPanelItemViewModel> panelItemViewModels;
        private BlockTOAPanelItemViewModel selectedPanel;
        private double selectedScaleValue;
        private AbstractBlockViewModel selectedToken;
        private IUndoRedoGroup undoGroup;

        /// <summary>
        /// A stack owned by this view model. DropObject makes it the active one in undoGroup before
        /// a drop adds anything. It is cleared by the two aggregator events and set to null by
        /// Dispose.
        /// </summary>
        private IUndoRedoStack undoRedoStack;

        #endregion

        #region Static Constructors

        /// <summary>
        /// Builds the aside-block predicate table once for all instances, before any instance can
        /// call UpdateDefaultLocation or DropObject.
        /// </summary>
        static BlockToaPanelViewModel()
        {
            HasAsideBlockTable = new List<Func<IToken, bool>>();
            HasAsideBlockTable.Add(token => token?.IsTrigger == true);
            HasAsideBlockTable.Add(token => token is IfToken);
            HasAsideBlockTable.Add(token => token is IfElseToken);
        }

        #endregion

        #region Public Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="BlockToaPanelViewModel" /> class
        /// </summary>
        public BlockToaPanelViewModel(
            IEventAggregator aggregator,
            IUndoRedoGroup undoGroup,
            IDeleteGroup deleteGroup,
            ITargetService externalAccessor,
            IScreenModel screen,
            ICopyPasteGroup copyPasteGroup,
            ISelectedObjectViewModel selectedObjectViewModel)
        {
            this.ExternalAccessor = externalAccessor;
            this.deleteGroup = deleteGroup;
            this.undoGroup = undoGroup;
            this.copyPasteGroup = copyPasteGroup;
            _selectedObjectViewModel = selectedObjectViewModel;
            this.aggregator = aggregator;

            // The zoom starts at 1.0, which lies inside the 0.1 to 4.0 range that the
            // SelectedScaleValue setter enforces.
            this.selectedScaleValue = 1d;

            this.CurrentScreen = screen;

            // Each command keeps a reference to this instance and calls back into its private
            // methods, so the commands must be created before the view binds to them.
            this.DragCopyCommand = new CtrlDragCommand(this);
            this.DropCommand = new BlockDropCommand(this);
            this.AddCommand = new BlockAddCommand(this);
            this.MoveCommand = new BlockMoveCommand(this);

            this.undoRedoStack = new UndoRedoStack();

            // clear the current screen's back buffer/stack/undo redo stack when closing the current project
            this.aggregator.GetEvent<ClosingProjectEvent>()?.Subscribe(e =>
            {
                this.undoRedoStack?.Clear();
            });

            // The event argument is ignored, so deleting any screen clears this view model's undo
            // history, not only the history of its own screen.
            this.aggregator.GetEvent<ScreenDeletingEvent>()?.Subscribe(e =>
            {
                this.undoRedoStack?.Clear();
            });


            // With no screen, an empty standalone collection is used, so later inserts reach no
            // model.
            this.ModelNodes = this.CurrentScreen?.RootOperations ?? new ObservableCollection<TokenNode>();

            // This order matters: InitializePanelItems reads ModelNodes and undoGroup, so both
            // must already be set. The handler is attached only after the collection is filled, so
            // the initial panels are not inserted into ModelNodes a second time.
            this.PanelItemViewModels = this.InitializePanelItems();
            this.PanelItemViewModels.CollectionChanged += this.OnPanelItemViewModelsCollectionChanged;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Default or minimum left for aside blocks. defaultLeft and defaultTop give 10 for other
        /// blocks and for every top.
        /// </summary>
        private static double defaultAsideBlockLeft
        {
            get { return 50.0; }
        }

        private static double defaultLeft
        {
            get { return 10.0; }
        }

        private static double defaultTop
        {
            get { return 10.0; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets the add command.
        ///     <value>The add command.</value>
        /// </summary>
        public ICommand AddCommand { get; set; }

        /// <summary>
        ///     Gets whether this instance can copy.
        /// </summary>
        /// <value><c>true</c> if this instance can copy; otherwise, <c>false</c>.</value>
        public bool CanCopy
        {
            get { return selectedToken != null; }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance can cut.
        /// </summary>
        public bool CanCut
        {
            get { return false; }
        }

        /// <summary>
        ///     Gets whether this instance can delete.
        /// </summary>
        /// <value><c>true</c> if this instance can delete; otherwise, <c>false</c>.</value>
        public bool CanDelete
        {
            get { return selectedToken != null; }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance can paste.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                if (null != CurrentScreen)
                {
                    // The clipboard is read on every call, so CanPaste reflects whatever another
                    // view or application has copied since the last check.
                    IDataObject dataObj = Clipboard.GetDataObject();
                    if (dataObj != null && dataObj.GetDataPresent(typeof(ICopyProjectInformation)))
                    {
                        // The `as` cast means any other ICopyProjectInformation implementation
                        // gives null and makes CanPaste false, as does a non-block copy type.
                        CopyProjectInformation data =
                            dataObj.GetClipboardData(typeof(ICopyProjectInformation)) as CopyProjectInformation;
                        if (data?.CopiedModelType == CopyModelType.Block)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        ///     Gets or sets the current screen.
        /// </summary>
        /// <value>The current screen.</value>
        public IScreenModel CurrentScreen
        {
            get { return currentScreen; }
            set { SetProperty(ref currentScreen, value); }
        }

        /// <summary>
        ///     Gets or sets the drag copy command.
        /// </summary>
        /// <value>The drag copy command.</value>
        public ICommand DragCopyCommand { get; set; }

        /// <summary>
        ///     Gets or sets the drop command.
        /// </summary>
        /// <value>The drop command.</value>
        public ICommand DropCommand { get; set; }

        /// <summary>
        ///     Gets or sets the external accessor.
        /// </summary>
        /// <value>The external accessor.</value>
        public ITargetService ExternalAccessor
        {
            get { return externalAccessor; }
            set { SetProperty(ref externalAccessor, value); }
        }

        /// <summary>
        ///     Gets or sets the model node.
        /// </summary>
        /// <value>The model node.</value>
        public ObservableCollection<TokenNode> ModelNodes
        {
            get { return modelNodes; }
            set { SetProperty(ref modelNodes, value); }
        }

        /// <summary>
        ///     Gets or sets the move command.
        /// </summary>
        /// <value>The move command.</value>
        public ICommand MoveCommand { get; set; }

        /// <summary>
        ///     Gets or sets the panel item view models.
        /// </summary>
        /// <value>The panel item view models.</value>
        public ObservableCollection<BlockTOAPanelItemViewModel> PanelItemViewModels
        {
            get { return panelItemViewModels; }
            set
            {
                SetProperty(ref panelItemViewModels, value);
            }
        }

        /// <summary>
        ///     Gets the type name of the selected token.
        /// </summary>
        /// <value>The type name of the selected token.</value>
        public string SelectedName
        {
            get
            {
                AbstractBlockViewModel logicBlock = SelectedToken;
                return logicBlock?.Token?.Type.ToString();
            }
        }

        public IList<IPropertyObject> SelectedObjects { get; set; }

        /// <summary>
        ///     Gets or sets the selected panel.
        /// </summary>
        /// <value>The selected panel.</value>
        public BlockTOAPanelItemViewModel SelectedPanel
        {
            get { return selectedPanel; }
            set
            {
                // Runs only when the panel reference actually changes. A new non-null panel that
                // does not hold the selected token clears the selection. Setting null keeps the
                // current selected token.
                if (SetProperty(ref selectedPanel, value))
                {
                    if (selectedPanel != null &&
                        selectedPanel.ModelNode?.FindTokenNode(SelectedToken?.Token) == null)
                    {
                        SelectedToken = null;
                    }
                }
            }
        }

        /// <summary>
        ///     Gets or sets the selected scale value.
        /// </summary>
        /// <value>The selected scale value.</value>
        public double SelectedScaleValue
        {
            get { return selectedScaleValue; }
            set
            {
                // Out-of-range values are clamped, not rejected: 5.0 is stored as 4.0 and 0.05 as
                // 0.1.
                SetProperty(ref selectedScaleValue, ForceToRange(value, 0.1, 4.0));
            }
        }

        /// <summary>
        ///     Gets or sets the selected token.
        /// </summary>
        /// <value>The selected token.</value>
        public AbstractBlockViewModel SelectedToken
        {
            get { return selectedToken; }
            set
            {
                SetProperty(ref selectedToken, value);

                // Both groups are told to re-query CanCopy and CanDelete on every assignment, even
                // when SetProperty found no change.
                copyPasteGroup?.CanExecuteChanged();
                deleteGroup?.CanExecuteChanged();
            }
        }

        /// <summary>
        ///     The undo/redo stack for the view model
        /// </summary>
        public IUndoRedoStack UndoRedoStack
        {
            get { return undoRedoStack; }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Adds the action.
        /// </summary>
        /// <param name="tokenType">The token type.</param>
        public void AddAction(TokenTypes tokenType)
        {
            // The factory gets this instance as its ITokenCreateInformation.
            TokenNode nd = this.CreateToken(tokenType);
            // Resets every token in the new subtree to the default place, so a block added this
            // way always starts at top 10 and at left 10 or 50.
            UpdateDefaultLocation(nd);

            // wrapping it in a TokenNode so AddAction doesn't need to special case
            // it's already in a TokenNode in the paste case
            TokenNode parentNode = new TokenNode();
            parentNode.AddChild(nd);

            this.AddAction(parentNode, null);
        }

        public void Copy()
        {
            // CanCopy only checks that a token is selected. The serialized payload is built from
            // the node that holds that token.
            if (!CanCopy)
            {
                return;
            }

            // The block copy type set here is what CanPaste later checks, and cross-application
            // paste is allowed for blocks.
            CopyInformation transferContainer = new CopyInformation { CopyPasteAction = CopyPasteActionType.Copy };
            transferContainer.CopyProjectDetail.CopiedModelType = CopyModelType.Block;
            transferContainer.CopyProjectDetail.CanPasteAcrossApplication = true;

            // ParentNode is the TokenNode that holds the selected token. GetAncestor then widens
            // it to the block plus whatever should travel with it.
            TokenNode tokenNode = selectedToken?.Token?.ParentNode?.ToTokenNode();

            // The trailing true is passed to the serializer here, while DragCopy passes false for
            // the same call.
            IDictionary<string, object> data = ToaSerializer.GetSaveOperation(
                GetAncestor(tokenNode),
                this.externalAccessor,
                CurrentScreen,
                true);

            // No data to copy..
            if (data == null || !data.Any())
            {
                return;
            }

            transferContainer.ClipboardData = data;

            DataObject dataObj = new DataObject();

            // Two entries are stored. The small ICopyProjectInformation entry lets CanPaste check
            // the copy type, and the full CopyInformation entry carries the serialized dictionary
            // that Paste loads.
            dataObj.SetData(typeof(ICopyProjectInformation), transferContainer.CopyProjectDetail);
            dataObj.SetData(typeof(CopyInformation), transferContainer);
            Clipboard.SetDataObject(dataObj, true);
        }

        public void Cut()
        {
        }

        /// <summary>
        ///     Deletes the selected panel.
        /// </summary>
        public void Delete()
        {
            Delete("Delete");
        }

        /// <summary>
        /// Entry point for both user deletes and moves; MoveOperations passes "Move", which ends up
        /// in the undo description. Whether or not a panel is found or the delete succeeds, the
        /// selection is cleared at the end.
        /// </summary>
        public void Delete(string type)
        {
            if (CanDelete)
            {
                TokenNode targetNode = null;

                // The lambda assigns targetNode as a side effect. FirstOrDefault stops at the
                // first panel whose model holds the selected token, so targetNode is that panel's
                // node. If no panel matches, model is null and targetNode is never used.
                BlockTOAPanelItemViewModel model =
                    PanelItemViewModels.FirstOrDefault(x =>
                    {
                        targetNode = (x.ModelNode?.FindTokenNode(SelectedToken.Token));
                        return targetNode != null;
                    });

                if (model != null)
                {
                    // The panel performs the delete. A false result pushes no undo command and
                    // keeps SelectedPanel as it is.
                    if (model.DeleteAction(targetNode, type))
                    {
                        // The index is captured before anything else changes. This method does not
                        // remove the panel from PanelItemViewModels: the "Remove" case of Redo
                        // removes it at this recorded index.
                        Tuple<int, BlockTOAPanelItemViewModel> state =
                        new Tuple<int, BlockTOAPanelItemViewModel>(this.PanelItemViewModels.IndexOf(model), model);
                        // The panel is disposed and then remapped from its model, which leaves it
                        // usable again if Undo reinserts it.
                        model?.Dispose();

                        model?.MapModelToViewModel();
                        UpdateCommand<string, Tuple<int, BlockTOAPanelItemViewModel>> command =
                            new UpdateCommand<string, Tuple<int, BlockTOAPanelItemViewModel>>(
                                this,
                                "Remove",
                                state,
                                state)
                            {
                                Description = FormattableString.Invariant($"{type} {SelectedToken?.Token?.Type}")
                            };
                        undoGroup.Push(command, false, true);

                        this.SelectedPanel = null;
                    }
                }                    

                // This runs after the description above was built, so the description still names
                // the deleted token's type.
                this.SelectedToken = null;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Makes a serialized round trip of the dragged block, so the copy is a separate object
        /// graph. The copy is then placed at the drop point and added to the currently selected
        /// panel.
        /// </summary>
        public void DragCopy(AbstractBlockViewModel blockViewModel, Point position)
        {
            IDictionary<string, object> data =
                ToaSerializer.GetSaveOperation(
                    GetAncestor(blockViewModel.Token.ParentNode.ToTokenNode()),
                    externalAccessor,
                    CurrentScreen,
                    false);

            if (null == data)
                return;

            // Loading the saved dictionary again gives new token objects; their ids are replaced
            // later because AddAction is called with "Paste".
            IOperation operation = ToaSerializer.LoadOperation(currentScreen, data, externalAccessor);

            // since we're loading with handleChildren set to false
            // we have to specifically reference the right child
            operation.RootToken
                .Children[0]
                .ToTokenNode()
                .Token
                .Left = position.X;

            operation.RootToken
                .Children[0]
                .ToTokenNode()
                .Token
                .Top = position.Y;

            // With no selected panel, or when a trigger meets a panel that already has one,
            // AddAction makes a new panel and resets the copy to the default place.
            AddAction(operation.RootToken, SelectedPanel, "Paste");
        }

        /// <summary>
        /// The panel argument is the drop target from the view. Anything that is not a
        /// BlockTOAPanelItemViewModel becomes null, which makes AddAction create a new panel.
        /// </summary>
        public void DropObject(TokenTypes tokenType, Point point, object panel)
        {

            // Makes this view model's stack active in the undo group before AddAction pushes its
            // "Add" command.
            undoGroup?.SetActive(UndoRedoStack);

            TokenNode token = CreateToken(tokenType);
            

            // The token is tested against the aside table so that aside blocks are kept at least
            // 50 from the left edge.
            token.Token.Left = GetDropTokenLeft(point, HasAsideBlockTable.Any(x => x.Invoke(token.Token)));
            // Negative drop tops are pulled back to 10; 0 and positive values are kept.
            token.Token.Top = point.Y < 0 ? defaultTop : point.Y;

            // wrapping it in a TokenNode so AddAction doesn't need to special case
            // it's already in a TokenNode in the paste case
            TokenNode parentNode = new TokenNode();

            parentNode.AddChild(token);

            // If AddAction creates a new panel, UpdateDefaultLocation overwrites the left and top
            // set above with the defaults. The drop point only survives when the block joins an
            // existing panel.
            BlockTOAPanelItemViewModel newPanel = panel as BlockTOAPanelItemViewModel;
            AddAction(parentNode, newPanel);

        }

        /// <summary>
        /// Selects the panel and block whose token has this id. When no such token exists, nothing
        /// changes.
        /// </summary>
        public void NavigateTargetBlock(int targetId)
        {
            SelectBlock(targetId);
        }

        /// <summary>
        /// Loads the copied dictionary into new tokens, moves the first copied block 30 right and
        /// 30 down from where it was copied, steps further while that spot is taken, and adds it to
        /// SelectedPanel as a paste.
        /// </summary>
        public void Paste()
        {
            if (!CanPaste)
            {
                return;
            }

            IDataObject dataObj = Clipboard.GetDataObject();

            CopyInformation parameters = null;

            if (dataObj != null && dataObj.GetDataPresent(typeof(CopyInformation)))
            {
                parameters = dataObj.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
            }

            if (parameters == null)
            {
                return;
            }

            // This cast assumes ClipboardData holds the dictionary that Copy stored.
            IOperation operation = ToaSerializer.LoadOperation(
                this.currentScreen,
                (IDictionary<string, object>)parameters.ClipboardData,
                this.externalAccessor);

            TokenNode tokenNode = operation.RootToken.Children.First().ToTokenNode();

            // paste uses a +30 offset
            double dx = tokenNode.Token.Left + 30;
            double dy = tokenNode.Token.Top + 30;

            // The query is lazy and its filter reads dx and dy, which the loop below changes. Each
            // later token is therefore compared with the already-shifted spot. Example: copy at
            // (100,100) gives (130,130); a panel with blocks at (130,130) then (160,160) gives 160
            // after the first match and 190 after the second.
            var existingTokensInPanel = SelectedPanel
                ?.ModelNode
                ?.Flatten()
                ?.Where(x => x.Token != null)
                ?.Select(x => x.Token)
                ?.Where(x => x.Left == dx && x.Top == dy);

            if (existingTokensInPanel == null)
            {
                existingTokensInPanel = new List<IToken>();
            }

            // need to make sure we're not already at the paste location
            // if we are, keep adding 30 to the paste offset until we find an empty spot
            foreach (IToken item in existingTokensInPanel)
            {
                dx += 30;
                dy += 30;
            }

            // Only the first copied block is moved. The blocks after it keep the coordinates they
            // were copied with.
            tokenNode.Token.Left = dx;
            tokenNode.Token.Top = dy;

            AddAction(operation.RootToken, SelectedPanel, "Paste");
        }

        /// <summary>
        /// Redo "Remove" repeats a delete: it disposes the panel and removes it at its recorded
        /// index, which the handler turns into removing its node from ModelNodes. Redo "Add"
        /// reinserts a panel exactly as Undo "Remove" does. Any other key is ignored.
        /// </summary>
        public void Redo(string key, Tuple<int, BlockTOAPanelItemViewModel> value)
        {

            switch (key)
            {
                case "Remove":
                    value.Item2.Dispose();
                    this.PanelItemViewModels.RemoveAt(value.Item1);
                    this.SelectedPanel = null;
                    this.SelectedToken = null;
                    break;
                case "Add":
                    // The panel's model node is cloned and the panel remapped before the insert.
                    // The insert fires the handler, which puts the node back into ModelNodes at
                    // the same index and validates it.
                    value.Item2.CloneModelNode(value.Item2.ModelNode);
                    value.Item2.MapModelToViewModel();
                    this.PanelItemViewModels.Insert(value.Item1, value.Item2);
                    this.SelectedPanel = value.Item2;
                    break;
                default: break;
            }
        }

        public void ResetSelectedToken()
        {
            this.SelectedToken = null;

        }

        /// <summary>
        /// Mirror image of Redo: "Remove" reinserts the saved panel at its old index and selects
        /// it, and "Add" disposes and removes it and clears both selections. This relies on the
        /// list still having the same layout as when the command was recorded, since the stored
        /// index is used as is.
        /// </summary>
        public void Undo(string key, Tuple<int, BlockTOAPanelItemViewModel> value)
        {
            switch (key)
            {
                case "Remove":
                    value.Item2.CloneModelNode(value.Item2.ModelNode);
                    value.Item2.MapModelToViewModel();
                    this.PanelItemViewModels.Insert(value.Item1, value.Item2);
                    this.SelectedPanel = value.Item2;
                    break;
                case "Add":
                    
                    value.Item2.Dispose();
                    this.PanelItemViewModels.RemoveAt(value.Item1);

                    this.SelectedPanel = null;
                    this.SelectedToken = null;
                    break;
                default: break;
            }
            
            

            
        }

        /// <summary>
        /// Maps only the panels whose RootNode is still null, so panels already mapped are left
        /// alone. The static IsLoading flag on AbstractToken is set for every token while this
        /// runs.
        /// </summary>
        public void UpdateTOA()
        {
            Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens.AbstractToken.IsLoading = true;
            foreach (var item in PanelItemViewModels)
            {
                if (item.RootNode == null)
                {
                    item.MapModelToViewModel();
                }
            }
            Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens.AbstractToken.IsLoading = false;
        }

        #endregion

        #region Private Methods and Operators

        /// <summary>
        /// Builds a block view model for a token through BlockViewModelFactory and copies the
        /// token's position onto it.
        /// </summary>
        private static IToken CreateViewModel(IToken token)
        {
            IToken newViewModel = BlockViewModelFactory.Create(token);
            newViewModel.Left = token.Left;
            newViewModel.Top = token.Top;
            return newViewModel;
        }

        /// <summary>
        /// Rejects a node for a Script-type screen when any token in it is IsLocalOnly. On other
        /// screen types every node passes.
        /// </summary>
        private static bool IsInvalidScript(TokenNode token, string type)
        {
            if (type == ScreenDesignItemType.Script.ToString())
            {
                if (token.Flatten().Where(x => x.Token != null).Any(x => x.Token.IsLocalOnly))
                    return true;

            }
            return false;
        }

        /// <summary>
        /// Moves every token under the node, not only the first, to top 10 and to left 50 for aside
        /// blocks or 10 for the rest. This discards whatever positions the tokens had.
        /// </summary>
        private static void UpdateDefaultLocation(TokenNode node)
        {
            IEnumerable<IToken> descendantTokens = node.Flatten()
                .Where(x => x.Token != null)
                .Select(x => x.Token);

            foreach (IToken token in descendantTokens)
            {
                if (HasAsideBlockTable.Any(x => x.Invoke(token)))
                {
                    token.Left = defaultAsideBlockLeft;
                }
                else
                {
                    token.Left = defaultLeft;
                }

                token.Top = defaultTop;
            }
        }

        /// <summary>
        ///     Adds the action.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="panel">The panel.</param>
        private void AddAction(TokenNode token, BlockTOAPanelItemViewModel panel, string type = "Add")
        {
            // CurrentScreen is dereferenced here, so it must be set. A rejected script node is
            // dropped silently, with no undo entry and no message.
            if (IsInvalidScript(token, CurrentScreen.Type))
                return;

            // update each token in our cloned chain with a new tokenid
            // also, update the block name (if-1, elseif-3, etc)
            foreach (IToken innerToken in token.Flatten()
                .Where(x => x.Token != null)
                .Select(x => x.Token))
            {
                // Each trigger is renamed before the node is attached anywhere, so the numbering
                // scan sees only the triggers already in ModelNodes.
                UpdateTokenName(innerToken);

                if (type == "Paste" && CurrentScreen != null)
                {
                    // Only pastes, and DragCopy which also passes "Paste", get fresh ids from the
                    // screen. Plain adds keep the ids the factory gave them.
                    innerToken.TokenId = CurrentScreen.GetNextTokenId();
                }
            }

            // Validation runs before the node joins a panel. Its results stay on the tokens until
            // ClearTokenNodeError runs when the panel is removed.
            ValidateNode(token);

            // The first child is the block the caller wrapped. It supplies the type for the undo
            // description and the point the panel scrolls to.
            IToken item = token
                ?.Children
                ?.FirstOrDefault()
                ?.ToTokenNode()
                ?.Token;

            // if there's no panel OR we're trying to add a trigger to a panel that already has one AND
            // doesn't contain the token we are trying to add, then we need a new panel
            if (panel == null || CheckTriggerExist(token, panel))
            {
                // A new panel gets its own root node tied to the screen. UpdateDefaultLocation
                // then resets every token in it, whatever its drop or paste position was.
                TokenNode modelNode = new TokenNode();
                modelNode.Screen = CurrentScreen;
                modelNode.AddChild(token);
                UpdateDefaultLocation(token);

                panel = new BlockTOAPanelItemViewModel(undoGroup, modelNode, this);

                // The recorded index is the current count, so the "Add" case of Redo inserts the
                // panel at the end. This method itself never inserts it into PanelItemViewModels.
                Tuple<int, BlockTOAPanelItemViewModel> state =
                    new Tuple<int, BlockTOAPanelItemViewModel>(this.PanelItemViewModels.Count, panel);

                UpdateCommand<string, Tuple<int, BlockTOAPanelItemViewModel>> command =
                    new UpdateCommand<string, Tuple<int, BlockTOAPanelItemViewModel>>(this, "Add", state, state)
                    {
                        Description = FormattableString.Invariant($"{type} {item?.Type}")
                    };

                undoGroup.Push(command, false, true);
                panel.MapModelToViewModel();
            }
            else
            {
                // An existing panel takes the nodes directly, and the type string ("Add", "Paste")
                // is passed on to it.
                panel.AddAction(token, type, false);
            }

            // After either branch the panel's SelectedPoint is set to the first block's position,
            // or (0,0) when there is no such block.
            panel.SelectedPoint = new Point(item?.Left ?? 0.0, item?.Top ?? 0.0);
        }

        /// <summary>
        /// True only when the panel already holds an ITrigger anywhere in its tree and the incoming
        /// node's first child is also an ITrigger. A panel therefore never gets a second trigger
        /// through AddAction.
        /// </summary>
        private bool CheckTriggerExist(TokenNode node, BlockTOAPanelItemViewModel panel)
        {
            return panel?.ModelNode?.Flatten()?.Any(x => x.Token is ITrigger) == true &&
                   (node?.Children?.FirstOrDefault()?.ToTokenNode()?.Token is ITrigger);
        }

        /// <summary>
        /// Removes the validation errors from every token under a node; it runs when a panel is
        /// removed. Each token is cast to ITokenValidate, so a token that does not implement it
        /// throws InvalidCastException.
        /// </summary>
        private void ClearTokenNodeError(TokenNode tokenNode)
        {
            IEnumerable<TokenNode> descendantNodes = tokenNode?.Flatten();

            if (null == descendantNodes)
                return;

            // every block/trigger is a "token"
            IEnumerable<IToken> tokens = descendantNodes
                .Where(x => x.Token != null)
                .Select(x => x.Token);

            // clear each token's error
            foreach (IToken token in tokens)
            {
                ((ITokenValidate)token).ClearError();
            }
        }

        /// <summary>
        /// This instance is passed as the ITokenCreateInformation the factory uses to create the
        /// token.
        /// </summary>
        private TokenNode CreateToken(TokenTypes type)
        {
            return TokenFactory.Create(type, this);
        }

        /// <summary>
        /// Clears the references and panels. The aggregator subscriptions made in the constructor
        /// are not removed here.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.currentScreen = null;
                this.selectedToken = null;
                this.undoRedoStack = null;

                // ModelNodes is set to null before the panels are disposed, so the handler is
                // detached and the collection cleared without touching the screen's RootOperations
                // list.
                this.ModelNodes = null;

                // Let the screen/it's Model know we're destorying the current screen
                DisposePanelViewModels();
                // Raises a change for CurrentScreen, which is now null, so bindings see the screen
                // is gone.
                OnPropertyChanged(() => CurrentScreen);
            }
        }

        private void DisposePanelViewModels()
        {
            foreach (BlockTOAPanelItemViewModel panelViewModel in this.PanelItemViewModels)
            {
                panelViewModel.Dispose();
            }

            // The handler is detached before Clear. Clear raises Reset, which the handler ignores
            // in any case, so no node is removed from the model.
            this.PanelItemViewModels.CollectionChanged -= this.OnPanelItemViewModelsCollectionChanged;

            this.PanelItemViewModels.Clear();
        }

        /// <summary>
        /// Clamps to [min, max]: with 0.1 and 4.0, 2.5 stays 2.5 and -1 becomes 0.1.
        /// </summary>
        private double ForceToRange(double value, double min, double max)
        {
            if (value < min)
            {
                return min;
            }

            if (value > max)
            {
                return max;
            }

            return value;
        }

        /// <summary>
        /// Builds a new root holding the given node and, when it sits directly under a root without
        /// a token, every sibling after it. Example: root children [A, B, C] with B given gives
        /// indexes 1 and then 2, so B and C are copied. A node with no parent gives an empty
        /// TokenNode.
        /// </summary>
        private TokenNode GetAncestor(TokenNode node)
        {
            var parentChildren = node?.Parent?.Children;

            if (null == parentChildren)
                return new TokenNode();

            int count = parentChildren.Count;
            int index = parentChildren.IndexOf(node);
            IToken currentToken = node.Parent.ToTokenNode().Token;

            // The node must be one of its parent's children; otherwise the method throws instead
            // of returning a partial copy.
            if (index == -1)
            {
                throw new InvalidOperationException();
            }

            TokenNode ancestor = new TokenNode();
            TOAHelper.AddChildTokenToParent(parentChildren, index, ref ancestor);

            // A parent without a token is a panel root: the chain of blocks after the node is
            // copied with it.
            if(null == currentToken)
            {
                // If Token is Root Token. call AddChildTokenToParent
                for (int i = index + 1; i < count; i++)
                {
                    TOAHelper.AddChildTokenToParent(parentChildren, i, ref ancestor);
                }
            }
            else
            {

                // Under a real parent token, that token decides which of its children go into the
                // copy.
                currentToken.HandleCloneChildren(node, ref ancestor);
            }

            return ancestor;
        }

        /// <summary>
        /// Example: an aside block dropped at x=30 gives 30-50&lt;0 and lands at 50, while at x=80
        /// it stays at 80. Other blocks only clamp negatives, so x=-5 gives 10 and x=0 stays 0.
        /// </summary>
        private double GetDropTokenLeft(Point point, bool hasAsideBlock)
        {
            if (hasAsideBlock)
            {
                return point.X - defaultAsideBlockLeft < 0 ? defaultAsideBlockLeft : point.X;
            }

            return point.X < 0 ? defaultLeft : point.X;
        }

        /// <summary>
        /// Clones the selected block for a move and shifts each clone by (dx, dy). The result is
        /// always a new non-null root, and it is empty of tokens when nothing is selected.
        /// </summary>
        private TokenNode GetTargetNode(double dx, double dy)
        {
            TokenNode targetNode = new TokenNode();

            // True when the selected block sits directly under a panel root, which has no token. A
            // null SelectedToken fails the second test and goes to the else branch.
            if (SelectedToken?.Token?.ParentNode?.Parent?.ToTokenNode()?.Token == null && SelectedToken?.Token?.ParentNode?.Parent != null)
            {
                int? index = SelectedToken?.Token?.ParentNode?.Parent?.Children?.IndexOf(this.SelectedToken?.Token?.ParentNode);

                // Skip(index) keeps the selected block and every block after it in the root, so
                // moving a top-level block moves the rest of its chain too.
                foreach (TokenNode item in SelectedToken?.Token?.ParentNode?.Parent?.Children?.Skip((int)index).Select(x => x.ToTokenNode()))
                {
                    TokenNode newNode = new TokenNode();
                    item.CloneAllNodes(newNode);

                    if (newNode.Token != null)
                    {
                        newNode.Token.Left += dx;
                        newNode.Token.Top += dy;
                    }

                    targetNode.AddChild(newNode);
                }
            }
            else
            {
                // A block nested under another token is moved alone with its own subtree.
                TokenNode newNode = new TokenNode();

                if (this.SelectedToken?.Token?.ParentNode != null)
                {
                    SelectedToken.Token.ParentNode.CloneAllNodes(newNode);
                }

                if (newNode.Token != null)
                {
                    newNode.Token.Left += dx;
                    newNode.Token.Top += dy;
                }

                targetNode.AddChild(newNode);
            }

            return targetNode;
        }

        /// <summary>
        /// Every trigger token across all root operations, roots included. UpdateTokenName scans
        /// these to number new triggers.
        /// </summary>
        private IEnumerable<ITrigger> GetTriggerTokens()
        {
            return this.ModelNodes
                .SelectMany(x => x.DescendantsAndSelf(y => y.Children.OfType<TokenNode>()))
                .Where(x => x.Token != null)
                .Where(x => x.Token.IsTrigger)
                .Select(vm => vm.Token as ITrigger);
        }

        /// <summary>
        /// Makes one panel per existing root node, in the same order, without adding undo entries.
        /// </summary>
        private ObservableCollection<BlockTOAPanelItemViewModel> InitializePanelItems()
        {
            ObservableCollection<BlockTOAPanelItemViewModel> observableCollection = new ObservableCollection<BlockTOAPanelItemViewModel>();

            foreach (TokenNode modelNode in this.ModelNodes)
            {
                observableCollection.Add(new BlockTOAPanelItemViewModel(this.undoGroup, modelNode, this));
            }

            return observableCollection;
        }

        /// <summary>
        /// Moves the selected block to a panel by cloning it with an offset, deleting the original
        /// and adding the clone to the target. The clone is built first because Delete clears
        /// SelectedToken.
        /// </summary>
        private void MoveOperations(BlockTOAPanelItemViewModel targetPanel, Point point)
        {
            // The subtraction binds before ??, so a missing token gives 0. Example: a token at
            // (40,60) moved to (100,90) gives dx=60 and dy=30.
            double dx = point.X - SelectedToken?.Token?.Left ?? 0;
            double dy = point.Y - SelectedToken?.Token?.Top ?? 0;

            TokenNode targetNode = this.GetTargetNode(dx, dy);

            if (targetNode != null)
            {
                // The delete pushes a "Remove" undo command for the source panel, and the target
                // panel receives the clone as a "Move".
                this.Delete("Move");
                targetPanel.AddAction(targetNode, "Move", true);
            }
        }

        /// <summary>
        /// Keeps ModelNodes and the screen in step with PanelItemViewModels. Adds insert and
        /// validate the node, and removes clear its errors. Both mark the screen modified. Replace,
        /// Move and Reset change nothing.
        /// </summary>
        private void OnPanelItemViewModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (BlockTOAPanelItemViewModel item in e.NewItems.OfType<BlockTOAPanelItemViewModel>())
                    {
                        // Inserting at the panel's own index keeps ModelNodes in the same order as
                        // the panel list.
                        this.ModelNodes.Insert(e.NewStartingIndex, item.ModelNode);
                        // Each add or remove is reported to ScreenGeneratorHelper as a change to
                        // this screen.
                        ScreenGeneratorHelper.Instance.AddModifiedScreen(this.CurrentScreen);
                        this.ValidateNode(item.ModelNode);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (BlockTOAPanelItemViewModel item in e.OldItems.OfType<BlockTOAPanelItemViewModel>())
                    {
                        // A panel whose node is no longer in ModelNodes is skipped, so removing it
                        // neither clears errors nor marks the screen modified.
                        TokenNode toRemove = this.ModelNodes?.FirstOrDefault(x => x == item.ModelNode);

                        if (toRemove != null)
                        {
                            this.ClearTokenNodeError(item.ModelNode);
                            ScreenGeneratorHelper.Instance.AddModifiedScreen(this.CurrentScreen);
                            this.ModelNodes.Remove(toRemove);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
            }
        }

        /// <summary>
        /// Clears the selected-object view model's category and selection; Focus calls it.
        /// </summary>
        private void ResetPi()
        {
            _selectedObjectViewModel.CategoryInfo = null;
            _selectedObjectViewModel.SelectedObjectModels = null;
        }

        /// <summary>
        ///     Sets the block.
        /// </summary>
        /// <param name="targetId">The target id.</param>
        private void SelectBlock(int targetId)
        {
            // Descendants leaves out each root node itself, so only tokens under a root can match
            // the id.
            TokenNode target = ModelNodes
                .SelectMany(x => x.Descendants(y => y.Children.OfType<TokenNode>()))
                .Where(x => x.Token != null)
                .FirstOrDefault(vm => vm.Token.TokenId == targetId);

            if (target != null)
            {
                // The panel is found by token reference, not by id, so the selected block is the
                // exact token found above.
                BlockTOAPanelItemViewModel itemToSelect = this.PanelItemViewModels?.FirstOrDefault(x => x.ModelNode.Flatten().Where(y => y.Token != null).Any(y => y.Token == target.Token));
                if (itemToSelect != null)
                {
                    SetBlockInternal(itemToSelect, target);
                }
            }
        }

        /// <summary>
        ///     Sets the block internal.
        /// </summary>
        /// <param name="panel">The panel.</param>
        /// <param name="target">The target.</param>
        private void SetBlockInternal(BlockTOAPanelItemViewModel panel, TokenNode target)
        {
            // The panel's RootNode holds block view models that wrap model tokens. The match
            // compares the wrapped Token with the model token found by id.
            AbstractBlockViewModel vm = panel.RootNode
                ?.Flatten()
                ?.Select(x => x?.Token)
                .OfType<AbstractBlockViewModel>()
                .FirstOrDefault(x => x?.Token == target.Token);

            // The origin is assigned first, so the next assignment differs from it even when the
            // block sits where the point already was. A setter that reports only changes then
            // still reports it.
            panel.SelectedPoint = new Point(0.0, 0.0);

            panel.SelectedPoint = new Point(vm?.Left ?? 0.0, vm?.Top ?? 0.0);

            this.SelectedPanel = panel;

        }

        /// <summary>
        /// Gives a trigger a ScriptName of its Name plus the lowest free number from 1 to 999.
        /// Tokens that are not triggers are left unchanged.
        /// </summary>
        private void UpdateTokenName(IToken token)
        {
            ITrigger trigger = token as ITrigger;

            if (trigger != null)
            {
                // Names are trimmed and matched case-insensitively on the prefix, and the rest
                // must parse as an int. Example: Name "Timer" with existing "Timer1", "timer3" and
                // "TimerX" gives [1, 3], so the new name is "Timer2".
                int[] existingTriggerNumbers = this.GetTriggerTokens()
                    .Select(t => t.ScriptName.TrimEnd()) // Remove Trailing Space
                    .Select(e => e.TrimStart()) // Remove Leading Space
                    .Where(name => name.StartsWith(token.Name, StringComparison.OrdinalIgnoreCase))
                    .Select(s => s.Substring(token.Name.Length))
                    .Select(str =>
                    {
                        int value;
                        var success = int.TryParse(str, out value);
                        return new { value, success };
                    })
                    .Where(pair => pair.success)
                    .Select(pair => pair.value)
                    .ToArray();

                // If 1 to 999 are all taken, the loop ends without assigning and the trigger keeps
                // the ScriptName it already had.
                for (int i = 1; i < 1000; i++)
                {
                    if (existingTriggerNumbers.Contains(i) == false)
                    {
                        trigger.ScriptName = token.Name + i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Calls Validate on every token in the subtree. A null node is ignored.
        /// </summary>
        private void ValidateNode(TokenNode tokenNode)
        {
            IEnumerable<TokenNode> descendantNodes = tokenNode?.Flatten();

            if (null == descendantNodes)
                return;

            // every block/trigger is a "token"
            IEnumerable<IToken> tokens = descendantNodes
                .Where(x => x.Token != null)
                .Select(x => x.Token);

            // validate each token
            foreach (IToken token in tokens)
            {
                token.Validate();
            }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Adds the block type from an IBlockDropData at the default place. Any other parameter is
        /// ignored.
        /// </summary>
        private class BlockAddCommand : ICommand
        {
            private BlockToaPanelViewModel viewModel;

            public BlockAddCommand(BlockToaPanelViewModel vm)
            {
                viewModel = vm;
            }

            #region Public Events

            public event EventHandler CanExecuteChanged;

            #endregion

            #region Public Methods and Operators

            /// <summary>
            /// This command and the other three below always report that they can run. Their
            /// CanExecuteChanged is raised only through the protected helper.
            /// </summary>
            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                IBlockDropData data = parameter as IBlockDropData;

                if (null == data)
                    return;

                viewModel.AddAction(data.Type);
            }

            #endregion

            #region Methods

            protected virtual void OnCanExecuteChanged(EventArgs e)
            {
                CanExecuteChanged?.Invoke(this, e);
            }

            #endregion
        }

        /// <summary>
        /// Expects a Tuple of the drop data and the object dropped on. Any other parameter does
        /// nothing.
        /// </summary>
        private class BlockDropCommand : ICommand
        {
            private BlockToaPanelViewModel viewModel;

            public BlockDropCommand(BlockToaPanelViewModel vm)
            {
                viewModel = vm;
            }

            #region Public Events

            public event EventHandler CanExecuteChanged;

            #endregion

            #region Public Methods and Operators

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                Tuple<IBlockDropData, object> param = parameter as Tuple<IBlockDropData, object>;

                if (null == param)
                    return;

                // determine the left/top from the drop/click point
                Point point = new Point();
                // Subtracting the point where the block was grabbed gives its top-left corner.
                // Example: dropped at (200,150) and grabbed 20 right and 10 down gives (180,140).
                point.X = param.Item1.DropPoint.X - param.Item1.ClickPoint.X;
                point.Y = param.Item1.DropPoint.Y - param.Item1.ClickPoint.Y;

                // Item2 is the drop target. DropObject starts a new panel when it is not a block
                // panel.
                viewModel.DropObject(param.Item1.Type, point, param.Item2);
            }

            #endregion

            #region Methods

            protected virtual void OnCanExecuteChanged(EventArgs e)
            {
                CanExecuteChanged?.Invoke(this, e);
            }

            #endregion
        }

        /// <summary>
        /// Passes the move target and point to MoveOperations.
        /// </summary>
        private class BlockMoveCommand : ICommand
        {
            private BlockToaPanelViewModel viewModel;

            public BlockMoveCommand(BlockToaPanelViewModel vm)
            {
                viewModel = vm;
            }

            #region Public Events

            public event EventHandler CanExecuteChanged;

            #endregion

            #region Public Methods and Operators

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                IBlockMoveParameter param = parameter as IBlockMoveParameter;

                if (null == param)
                    return;

                // A direct cast, so a TargetPanel that is not a BlockTOAPanelItemViewModel throws
                // InvalidCastException instead of being ignored.
                viewModel.MoveOperations((BlockTOAPanelItemViewModel)param.TargetPanel, param.Point);
            }

            #endregion

            #region Methods

            protected virtual void OnCanExecuteChanged(EventArgs e)
            {
                CanExecuteChanged?.Invoke(this, e);
            }

            #endregion
        }

        /// <summary>
        /// Handles a drag with copy. A parameter that is not an IClipboardBlock, or whose Target is
        /// not a block view model, does nothing.
        /// </summary>
        private class CtrlDragCommand : ICommand
        {
            private BlockToaPanelViewModel viewModel;

            public CtrlDragCommand(BlockToaPanelViewModel vm)
            {
                viewModel = vm;
            }

            #region Public Events

            public event EventHandler CanExecuteChanged;

            #endregion

            #region Public Methods and Operators

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                IClipboardBlock param = parameter as IClipboardBlock;

                if (null == param)
                    return;

                // Only block view models can be copied this way, because DragCopy reads the
                // block's Token and its ParentNode.
                AbstractBlockViewModel block = param.Target as AbstractBlockViewModel;

                if (block != null)
                {
                    viewModel.DragCopy(block, param.Point);
                }
                
            }

            #endregion

            #region Methods

            protected virtual void OnCanExecuteChanged(EventArgs e)
            {
                CanExecuteChanged?.Invoke(this, e);
            }

            #endregion
        }

        /// <summary>
        /// Serializable holder for a serialized block dictionary.
        /// </summary>
        [Serializable]
        public class ScriptPanelClipboardData
        {
            public IDictionary<string, object> ClipboardData { get; set; }


            public ScriptPanelClipboardData() { }
        }

        #endregion

        /// <summary>
        /// Getting focus only resets the selected-object display. Selected panel and selected token
        /// stay as they are.
        /// </summary>
        public void Focus()
        {
            ResetPi();
        }

    }
}
