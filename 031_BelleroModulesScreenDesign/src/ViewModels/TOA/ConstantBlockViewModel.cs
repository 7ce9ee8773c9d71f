using System.Collections.ObjectModel;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// Constant Block ViewModel.
    /// </summary>
    public class ConstantBlockViewModel : AbstractActionBlockViewModel
    {
        private static ReadOnlyObservableCollection<string> types;

        /// <summary>
        /// Initializes static members of the <see cref="ConstantBlockViewModel" /> class.
        /// </summary>
        static ConstantBlockViewModel()
        {
            // The display names of the constant types, in list order; each selected string is
            // stored on the token as it is.
            types = new ReadOnlyObservableCollection<string>(
                new ObservableCollection<string>()
                    {
                       "Int",
                       "Bool",
                       "String",
                       "Float",
                       "Time",
                       "Date",
                       "TimeOfDay",
                       "DateAndTime"
                    });
        }

        /// <summary>
        /// Displays the constant types.
        /// </summary>
        public ReadOnlyObservableCollection<string> ConstantTypes
        {
            // Shared by every constant block; it is read-only, so no one can change the list
            // through this property.
            get { return types; }
        }

        /// <summary>
        /// Gets or sets SelectedConstantType.
        /// </summary>
        public string SelectedConstantType
        {
            get
            {
                return this.Model.SelectedConstantType;
            }

            set
            {
                this.Model.SelectedConstantType = value;
            }
        }

        /// <summary>
        /// Gets or sets Value.
        /// </summary>
        public string Value
        {
            get
            {
                return this.Model.Value;
            }

            set
            {
                this.Model.Value = value;
            }
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        private ConstantToken Model
        {
            get
            {
                return this.GetModel<ConstantToken>();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantBlockViewModel" /> class.
        /// </summary>
        /// <param name="token">The token.</param>
        public ConstantBlockViewModel(AbstractToken token)
            : base(token)
        {
        }
    }
}
