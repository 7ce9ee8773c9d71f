using System.Threading.Tasks;
using Bellero.Core.ApplicationServices;
using Bellero.UI.Shared.Helpers;

namespace Bellero.Modules.Project.ViewModels
{
    /// <summary>
    /// Handles the view model associated with the mandatory acknowledgement booklet
    /// dialogue.
    /// </summary>
    public class MandatoryAckDialogueViewModel : DialogViewModelBase
    {
        private bool _changeRtn;
        /// <summary>
        /// True by default, so the dialogue stays active unless this is turned off.
        /// </summary>
        private bool _keepActive = true;

        #region [Constructor]
        /// <summary>
        /// Initializes a new instance of the <see cref="MandatoryAckDialogueViewModel"/> class.
        /// </summary>
        public MandatoryAckDialogueViewModel()
        {
        }
        #endregion

        #region [Properties]
        /// <summary>
        /// Gets or sets a value indicating whether [the field RTN for the Mandatory Acknowledgement
        /// Document] should be changed to Client Acknowledgement Document.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [change the field RTN for the Mandatory Acknowledgement to Client
        /// Acknowledgement Document]; otherwise, <c>false</c>.
        /// </value>
        public bool ChangeRtn
        {
            get => _changeRtn;
            set => SetProperty(ref _changeRtn, value);
        }
        /// <summary>
        /// Gets or sets a value indicating whether the dialogue is kept active.
        /// </summary>
        /// <value>
        ///   <c>true</c> by default.
        /// </value>
        public bool KeepActive
        {
            get => _keepActive;
            set => SetProperty(ref _keepActive, value);
        }
        #endregion

        /// <summary>
        /// Gets the dialog context <see cref="DialogContext"/>
        /// </summary>
        /// <value>
        /// The dialog context.
        /// </value>
        public override DialogContext DialogContext { get; protected set; }

        #region [Method]
        /// <summary>
        /// Executes the ok operation asynchronously.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        /// <see cref="Task" />
        /// </returns>
        protected override Task<bool> ExecuteOkAsync(object obj)
        {
            // On OK, ChangeRtn is copied into a new context, so later changes to the view model do
            // not reach the result.
            DialogContext = new MandatoryAckDataContext
            {
                ChangeRtn = ChangeRtn
            };
            // The result is always true, so OK always completes.
            return Task.FromResult(true);
        }
        #endregion

        #region [DataContext]
        /// <summary>
        /// Custom data context containing the information from the dialogue.
        /// </summary>
        public class MandatoryAckDataContext : DialogContext
        {
            /// <summary>
            /// The value of ChangeRtn at the moment OK was pressed.
            /// </summary>
            public bool ChangeRtn { get; set; }
        }
        #endregion
    }
}
