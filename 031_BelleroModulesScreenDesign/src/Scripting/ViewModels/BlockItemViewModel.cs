/*
 * Wraps one script block instance and its shared definition for display in the block editor.
 * Position, stacking and comment-visibility values are read from and written straight to the
 * block, raising change notifications only when a value differs, while label, color and connection
 * points come read-only from the definition. Comment edits are not written here but passed to
 * whichever block editor is active, found through the application context. The Comment property is
 * re-announced whenever an edit is refused, so the view reverts. RefreshValue and
 * RefreshConnections let outside code re-announce values that were changed on the block directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Modules.ScreenDesign.ViewModels;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class BlockItemViewModel : BindableBase
    {
        #region Public Properties

        public ScriptBlockDefinition Definition { get; }
        public ScriptBlock Block { get; }

        public IConnectionsCollection Connections
        {
            get => Block.Connections;
        }

        public IReadOnlyList<BlockPropertyItem> PropertyEditors { get; set; }

        /// <summary>
        /// Falls back to the definition name when no localization key is set, whether the key is
        /// null or empty.
        /// </summary>
        public string LocalizationKey
        {
            get =>
                string.IsNullOrEmpty(Definition.LocalizationKey)
                ? Definition.Name
                : Definition.LocalizationKey;
        }

        public Guid UniqueId => Block.UniqueId;

        public string Comment
        {
            get => Block.Comment;
            set => SetComment(value);
        }

        /// <summary>
        /// Left, Top and ZIndex only raise notifications; unlike ShowComment, they do not mark the
        /// script dirty here.
        /// </summary>
        public double Left
        {
            get => Block.Left;
            set
            {
                if (Equals(Block.Left, value))
                {
                    return;
                }

                Block.Left = value;
                OnPropertyChanged(nameof(Left));
            }
        }

        public double Top
        {
            get => Block.Top;
            set
            {
                if (Equals(Block.Top, value))
                {
                    return;
                }

                Block.Top = value;
                OnPropertyChanged(nameof(Top));
            }
        }

        public bool ShowComment
        {
            get => Block.ShowComment;
            set
            {
                if (Equals(Block.ShowComment, value))
                {
                    return;
                }

                Block.ShowComment = value;
                OnPropertyChanged(nameof(ShowComment));
                // Skipped silently when no block editor is active, so the toggle is then kept only
                // on the block.
                GetViewModel()?.ScriptService?.MarkDirtyAndPublishChangesAsync();
            }
        }

        public int ZIndex
        {
            get => Block.ZIndex;
            set
            {
                if (Equals(Block.ZIndex, value))
                {
                    return;
                }

                Block.ZIndex = value;
                OnPropertyChanged(nameof(ZIndex));
            }
        }

        public BlockSectionItemViewModel? SectionItem { get; set; }

        public string Label => Definition.Label;
        public ConnectionPointCollection ConnectionPoints => Definition.ConnectionPoints;

        public string Color => Definition.Color;

        #endregion

        #region Constructors

        public BlockItemViewModel(ScriptBlockDefinition definition, ScriptBlock block, IReadOnlyList<BlockPropertyItem> propertyEditorItems)
        {
            Definition = definition ?? throw new ArgumentNullException(nameof(definition));
            Block = block ?? throw new ArgumentNullException(nameof(block));
            PropertyEditors = propertyEditorItems ?? throw new ArgumentNullException(nameof(propertyEditorItems));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The Comment setter starts this without awaiting it. Null and empty count as the same
        /// value, so clearing an already empty comment does nothing. A comment that is unchanged,
        /// or longer than 1000 characters, is not stored. In that case the Comment notification
        /// makes the bound view re-read Block.Comment, which drops the typed text.
        /// </summary>
        private async Task SetComment(string? comment)
        {
            if (string.IsNullOrEmpty(comment) && string.IsNullOrEmpty(Block.Comment))
            {
                return;
            }

            if (string.Equals(Block.Comment, comment, StringComparison.Ordinal) || comment?.Length > 1000)
            {
                OnPropertyChanged(nameof(Comment));
                return;
            }

            BlockEditorViewModelBase viewModel = GetViewModel() ?? throw new InvalidOperationException("Invalid context.");

            // ConfigureAwait(true) resumes on the captured context, so the revert notification
            // after a refused change is raised there.
            if (!await viewModel.SetCommentAsync(Block, comment).ConfigureAwait(true))
            {
                OnPropertyChanged(nameof(Comment));
            }
        }

        /// <summary>
        /// Accepts the current editor when it is itself a block editor, or a screen design
        /// container whose selected view holds one. Any other editor gives null.
        /// </summary>
        private static BlockEditorViewModelBase? GetViewModel()
        {
            var context = Core.AppContextProvider.CurrentContext;

            return context.CurrentEditor switch
            {
                BlockEditorViewModelBase viewModel => viewModel,
                ScreenDesignContainerViewModel container when container.SelectedViewInfo is { ViewModel: BlockEditorViewModelBase viewModel } => viewModel,
                _ => null,
            };
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Refreshes the first property editor that matches the name. A plain property matches on
        /// Name, and a struct property matches when any of its nested properties has that FullName.
        /// Only that one editor is refreshed, and a null name throws.
        /// </summary>
        public void RefreshValue(string propertyName)
        {
            if (propertyName is null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            PropertyEditors.FirstOrDefault(p => p.Property is not IStructProperty propertyCollection
                ? p.Property.Name == propertyName
                : propertyCollection.EnumerateAllProperties().Any(s => s.FullName == propertyName))?.Refresh();

            // The name "Comment" also re-announces the Comment property, which reads
            // Block.Comment.
            if (propertyName == "Comment")
            {
                OnPropertyChanged(nameof(Comment));
            }
        }
        
        public void RefreshConnections()
        {
            OnPropertyChanged("Connections");
        }

        #endregion
    }
}
