namespace Bellero.Modules.ScreenDesign.ViewModels.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Windows.Media;
    using Infrastructure.Dialogs;
    using Infrastructure.Defines;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

    /// <summary>
    /// Defines the <see cref="ShowGridDialogViewModel" />
    /// </summary>
    public class ShowGridDialogViewModel : Confirmation, IInteractionRequestAware, IDialogViewModel, IDefaultWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Defines the _dialogResult
        /// </summary>
        private bool? _dialogResult;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowGridDialogViewModel"/> class.
        /// </summary>
        public ShowGridDialogViewModel()
        {
            // The dialog title is set through Title, which it gets from Confirmation.
            Title = "Grid Settings";

            // Create the commands
            OkCommand = new DelegateCommand(OkayCommandExecute);
            // CloseCommand and LoadCommand are left null here, so anything bound to them does
            // nothing unless a caller sets them.
            CancelCommand = new DelegateCommand(CancelCommandExecute);

            // Set default width and height
            ContentWidthHeight = SizeToContent.WidthAndHeight.ToString();
        }

        /// <summary>
        /// Defines the PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the CancelCommand
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Gets or sets the CloseCommand
        /// </summary>
        public DelegateCommand CloseCommand { get; set; }

        /// <summary>
        /// Gets or sets the ContentWidthHeight
        /// </summary>
        public string ContentWidthHeight { get; set; }

        /// <summary>
        /// Gets or sets the DialogResult
        /// </summary>
        public bool? DialogResult
        {
            get => _dialogResult;

            set
            {
                _dialogResult = value;
                // A change notice is raised even when the value is the same, so the view that
                // closes the dialog reacts to every set.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DialogResult)));
            }
        }

        /// <summary>
        /// Gets or sets the DialogTitle
        /// </summary>
        public string DialogTitle { get; set; }

        /// <summary>
        /// Gets or sets the FinishInteraction
        /// </summary>
        public Action FinishInteraction { get; set; }

        /// <summary>
        /// Gets or sets the GridColor
        /// </summary>
        public Color GridColor { get; set; }

        /// <summary>
        /// Gets or sets the GridSize
        /// </summary>
        public int GridSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the grid type is visible or line grid
        /// </summary>
        public bool GridType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsShownGrid
        /// </summary>
        public bool IsShownGrid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether dummy layout line is visible
        /// </summary>
        public bool IsShownLayoutDummyLine { get; set; }

        /// <summary>
        /// Gets or sets the LayoutDummyLineColor
        /// </summary>
        public Color LayoutDummyLineColor { get; set; }

        /// <summary>
        /// Gets or sets the LineCursorColor
        /// </summary>
        public Color LineCursorColor { get; set; }

        /// <summary>
        /// Gets or sets the LoadCommand
        /// </summary>
        public DelegateCommand LoadCommand { get; set; }

        /// <summary>
        /// Gets or sets the Notification
        /// </summary>
        public INotification Notification
        {
            // Notification always reads as null and setting it does nothing, so the result is read
            // from Confirmed and DialogResult instead.
            get => null;
            set { }
        }

        /// <summary>
        /// Gets or sets the OkCommand
        /// </summary>
        public DelegateCommand OkCommand { get; set; }

        /// <summary>
        /// The CancelCommandExecute
        /// </summary>
        public void CancelCommandExecute()
        {
            // Confirmed is set before DialogResult, so any code that reacts to the DialogResult
            // change already sees the final Confirmed value.
            Confirmed = false;
            DialogResult = false;
        }

        /// <summary>
        /// The OkayCommandExecute
        /// </summary>
        public void OkayCommandExecute()
        {
            Confirmed = true;
            DialogResult = true;
        }

        /// <summary>
        /// The OnPropertyChanged
        /// </summary>
        /// <param name="e">The e<see cref="PropertyChangedEventArgs"/></param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }
    }
}
