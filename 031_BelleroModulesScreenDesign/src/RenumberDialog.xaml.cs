/*
 * Dialog that proposes a new numeric id for a panel and checks it against a list of ids already in
 * use. The constructor picks the first free id after the source id, wrapping around to the low end
 * of the range, and shows an optional message. The OK command rejects an id that is already taken
 * with an error message box. Cancel, or finding no free id at all, sets DialogResult to false, and
 * an accepted id sets it to true. The window binds to itself as its own view model, so commands
 * and properties are reached through DataContext.
 */
namespace Bellero.Modules.ScreenDesign
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;

    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Dialogs;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces.Services;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Unity;

    using WPFLocalizeExtension.Extensions;

    using Localization = Bellero.Infrastructure.Constants.Localization;

    /// <summary>
    /// Interaction logic for RenumberDialog.xaml
    /// </summary>
    public partial class RenumberDialog : IDialogViewModel, IDefaultWindow, INotifyPropertyChanged
    {
        #region Fields
        
        /// <summary>
        /// Backing field for DialogResult. Null until OK, Cancel or the constructor sets it.
        /// </summary>
        private bool? _dialogResult;
        private IMessageBoxService _messageService;
        
        private readonly bool copyMode;
        /// <summary>
        /// The ids already in use. Every availability check runs a linear Contains over this
        /// sequence.
        /// </summary>
        private readonly IEnumerable<int> projectIdList;
        private readonly string type;
        
        #endregion
        #region Event(s)

        // This event is non-essential for the functionality of DialogResult in WPF, 
        // but it is nice to have if you want to respond to changes to the value.
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Event(s)

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RenumberDialog" /> class.
        /// </summary>
        public RenumberDialog(Window parent, string message, int sourceId, IEnumerable<int> panelList, bool mode, string type)
        {
            // Set before InitializeComponent so bindings in the XAML resolve against this instance
            // when they are created.
            DataContext = this;
            this.copyMode = mode;
            // The message box service comes from the Unity container stored as an application
            // resource. The null-conditional call leaves it null if that resource is not a
            // container.
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            this._messageService = container?.Resolve<IMessageBoxService>();
            this.SourceIdNumber = sourceId;
            this.projectIdList = panelList;
            this.type = type;
            
            this.OkCommand = new DelegateCommand(
                      this.HandleOkCommand, () => true);

            this.CancelCommand = new DelegateCommand(
                this.HandleCancelCommand, () => true);

            this.ContentWidthHeight = Bellero.Infrastructure.Defines.SizeToContent.WidthAndHeight.ToString();
            // The localized title is a format string, and the type text fills its first
            // placeholder.
            this.DialogTitle = string.Format(
                CultureInfo.InvariantCulture,
                (LocExtension.GetLocalizedValue<string>(
                    Localization.ScreenDesignLocalizationAssembly + "WND_RENUMBER_TITLE")),
                type);

            // Searches upward from the id after the source id to the maximum of 19999. For
            // example, with source 5 and used ids {5, 6, 7}, the search stops at 8. The value -1
            // marks that nothing has been found yet.
            this.NewIdNumber = -1;
            for (int freeIdNumber = sourceId + 1; freeIdNumber <= 19999; freeIdNumber++)
            {
                if (!this.IsExists(freeIdNumber))
                {
                    this.NewIdNumber = freeIdNumber;
                    break;
                }
            }

            // Wraps around and searches from 1 up to just below the source id. With source 19999
            // and used ids {1, 19998, 19999}, the upward pass finds nothing and this pass yields
            // 2.
            if (this.NewIdNumber == -1)
            {
                for (int freeIdNumber = 1; freeIdNumber < sourceId; freeIdNumber++)
                {
                    if (!this.IsExists(freeIdNumber))
                    {
                        this.NewIdNumber = freeIdNumber;
                        break;
                    }
                }
            }

            // Every id from 1 to 19999 is taken, so the dialog result is set to false at once.
            if (this.NewIdNumber == -1)
            {
                this.DialogResult = false;
            }

            InitializeComponent();

            // An empty or null message hides the text block entirely instead of leaving a blank
            // line.
            if (!string.IsNullOrEmpty(message))
            {
                MsgTextBlock.Visibility = Visibility.Visible;
                MsgTextBlock.Text = message;
            }
            else
            {
                MsgTextBlock.Visibility = Visibility.Collapsed;
            }
        }
        
        #endregion Constructors

        #region IDialogViewModel Members

        public DelegateCommand CancelCommand
        {
            get;
            set;
        }

        public DelegateCommand CloseCommand
        {
            get;
            set;
        }

        public string ContentWidthHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets the result of the dialog.
        /// </summary>
        public bool? DialogResult
        {
            get { return this._dialogResult; }
            // Raises PropertyChanged so a binding on DialogResult can react, for instance to close
            // the window.
            set { this._dialogResult = value; this.OnPropertyChanged(new PropertyChangedEventArgs("DialogResult")); }
        }

        public string DialogTitle
        {
            get; set;
        }

        public DelegateCommand LoadCommand
        {
            get;
            set;
        }

        public DelegateCommand OkCommand
        {
            get;
            set;
        }
        
        public int NewIdNumber
        {
            get;
            set;
        }

        public int SourceIdNumber
        {
            get;
            set;
        }

        #endregion IDialogViewModel Members

        /// <summary>
        /// Fixed bounds of the id range. They match the 19999 limit used by the constructor's
        /// search.
        /// </summary>
        public int PanelIdMin
        {
            get
            {
                return 1;
            }
        }

        public int PanelIdMax
        {
            get
            {
                return 19999;
            }
        }

        /// <summary>
        /// Produces "1 -  19999", with two spaces after the dash, formatted with the invariant
        /// culture.
        /// </summary>
        public string PanelIdRangeToolTip
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} -  {1}", this.PanelIdMin.ToString(CultureInfo.InvariantCulture), this.PanelIdMax.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// This method is to fulfill the INotifyPropertyChanged requirement
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        private void HandleCancelCommand()
        {
            this.DialogResult = false;
        }

        private void HandleOkCommand()
        {
            // A changed id that is already in use shows an error and returns without setting
            // DialogResult, so the dialog stays open for another try.
            if (this.SourceIdNumber != this.NewIdNumber)
            {
                if (this.IsExists(this.NewIdNumber))
                {
                    string message = string.Format(
                            CultureInfo.InvariantCulture,
                            (LocExtension.GetLocalizedValue<string>(
                                Localization.ScreenDesignLocalizationAssembly + "PANEL_ID_CANNOT_RENUMBER")),
                                this.type,
                                this.NewIdNumber);
                    _messageService.ShowMessage(message, (LocExtension.GetLocalizedValue<string>(
                            Localization.MainLocalizationAssembly + "MSG_ERROR")),
                        MessageType.Error, DialogButtons.Ok, DefaultMessageActionButton.Button1, null);
                    return;
                }
            }
            else
            {
                // Keeping the source id is refused when that id appears in the in-use list. Unlike
                // the branch above, this also ends the dialog with a false result.
                if (this.IsExists(this.NewIdNumber))
                {
                    string message = string.Format(
                           CultureInfo.InvariantCulture,
                           (LocExtension.GetLocalizedValue<string>(
                               Localization.ScreenDesignLocalizationAssembly + "PANEL_ID_CANNOT_RENUMBER")),
                               this.type,
                               this.NewIdNumber);

                    _messageService.ShowMessage(message, (LocExtension.GetLocalizedValue<string>(
                            Localization.MainLocalizationAssembly + "MSG_ERROR")),
                        MessageType.Error, DialogButtons.Ok, DefaultMessageActionButton.Button1, null);

                    this.DialogResult = false;
                    return;
                }
            }
            
            // Reached when the chosen id is not in the in-use list, so the caller may apply it.
            this.DialogResult = true;
        }

        private bool IsExists(int number)
        {
            // Exact match only, so the check does not look at the 1 to 19999 range.
            return this.projectIdList.Contains(number);
        }

    }
}
