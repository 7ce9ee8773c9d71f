using System;
using System.Collections.Generic;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Bellero.Modules.ScreenDesign.Helpers;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    ///     Provides the dialog view model for creating a new panel.
    /// </summary>
    public class NewPanelViewModel : DialogViewModelBase
    {
        private const int MinimumPanelId = 1;
        private const int MaximumPanelId = 19999;
        /// <summary>
        /// Ids are held as long while panel ids are int; Contains still works because each int
        /// converts to long.
        /// </summary>
        private readonly HashSet<long> _existingIds;
        private readonly bool _isContent;
        private readonly IList<LayoutSelectionItem> _layoutItems;
        private NewPanelDialogContext _newPanelDialogContext;
        private int _panelId;
        private LayoutSelectionItem _selectedLayoutItem;

        /// <summary>
        ///     Initializes a new instance of the <see cref="NewPanelViewModel" /> class.
        /// </summary>
        /// <param name="existingIds">The collection of IDs for all the existing panels</param>
        /// <param name="parentFolderName">The name of the parent folder.</param>
        /// <param name="isNewPanel">The value indicating if it's a new panel or a copy.</param>
        /// <param name="isContent">The value indicating if it's a panel or content.</param>
        public NewPanelViewModel(HashSet<long> existingIds, string parentFolderName, bool isNewPanel, bool isContent)
        {
            _existingIds = existingIds ?? throw new ArgumentNullException(nameof(existingIds));
            ParentFolderName = parentFolderName;
            IsNewPanel = isNewPanel;
            _isContent = isContent;
            // The suggested id is the lowest free one in 1 to 19999; for example, with ids {1, 2,
            // 4} existing, it is 3.
            _panelId = GetNextAvailableId();
            _layoutItems = ScreenHelper.GetLayoutItems();
            // Depends on ScreenHelper.GetLayoutItems returning at least one item, or indexing
            // throws.
            _selectedLayoutItem = _layoutItems[0];
            // PanelId is read after _panelId is set, so the context starts with the suggested free
            // id.
            _newPanelDialogContext = new NewPanelDialogContext
            {
                PanelId = PanelId,
                LayoutType = _selectedLayoutItem.LayoutType
            };
        }

        /// <summary>
        ///     Gets the collection of available layout items that populated a combobox item source.
        /// </summary>
        public IEnumerable<LayoutSelectionItem> LayoutItems => _layoutItems;

        /// <summary>
        ///     Gets the label for the panel/content id, based on operation in progress.
        /// </summary>
        public string PanelIdLabel
        {
            get
            {
                string panelIdLabel;
                if (IsNewPanel)
                {
                    panelIdLabel = _isContent ? "TBL_NEWPANELCONTENT_ID_LABEL" : "TBL_NEWPANEL_ID_LABEL";
                }
                else
                {
                    panelIdLabel = _isContent ? "DLG_LBL_CONTENT_PASTE" : "DLG_LBL_SCREEN_PASTE";
                }

                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", panelIdLabel);
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this new panel or a copy.
        /// </summary>
        public bool IsNewPanel { get; }

        /// <summary>
        ///     Gets the name of the parent folder.
        /// </summary>
        public string ParentFolderName { get; }

        /// <summary>
        ///     Gets the dialog context associated with this view model at the time of dialog closure.
        /// </summary>
        public override DialogContext DialogContext
        {
            get => _newPanelDialogContext;
            protected set => _newPanelDialogContext = value as NewPanelDialogContext;
        }

        /// <summary>
        ///     Gets or sets unique panel id associated with the new panel. The panel id can be between 1 and 19999. By default
        ///     this value is set to next available id starting with 1.
        /// </summary>
        public int PanelId
        {
            get => _panelId;
            set
            {
                if (SetProperty(ref _panelId, value))
                {
                    _newPanelDialogContext.PanelId = PanelId;
                    // OK availability, the error flag and its message all depend on PanelId, so
                    // each one is refreshed whenever the id changes.
                    OkCommand.InvalidateCanExecute();
                    OnPropertyChanged(nameof(IsError));
                    OnPropertyChanged(nameof(ErrorMessage));
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the new panel id exists in current screen design.
        /// </summary>
        public bool IsError => _existingIds.Contains(PanelId);

        /// <summary>
        ///     Gets the error message to show when the new panel id already exists.
        /// </summary>
        public string ErrorMessage => string.Format(System.Globalization.CultureInfo.InvariantCulture, LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "PANEL_ID_ALREADY_EXISTS"), PanelId);

        /// <summary>
        ///     Gets or sets the selected <see cref="LayoutType" /> for the new screen design panel.
        /// </summary>
        public LayoutSelectionItem SelectedLayoutItem
        {
            get => _selectedLayoutItem;
            set
            {
                if (SetProperty(ref _selectedLayoutItem, value))
                {
                    _newPanelDialogContext.LayoutType = _selectedLayoutItem.LayoutType;
                }
            }
        }

        public string PanelIdRangeToolTip => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} -  {1}", MinimumPanelId, MaximumPanelId);

        protected override bool CanExecuteOkCommand(object obj)
        {
            // OK requires an id within 1 to 19999 that is not already used; an id of 0 always
            // fails the range check.
            return PanelId >= MinimumPanelId && PanelId <= MaximumPanelId && !IsError;
        }

        private int GetNextAvailableId()
        {
            for (var i = MinimumPanelId; i <= MaximumPanelId; i++)
            {
                if (!_existingIds.Contains(i))
                {
                    return i;
                }
            }

            // Returns 0 when all 19999 ids are taken; since 0 is below the minimum, OK stays
            // disabled.
            return 0;
        }
    }
}
