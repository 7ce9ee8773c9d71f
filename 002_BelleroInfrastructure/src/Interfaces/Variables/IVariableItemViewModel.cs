#region Using Directives

using System.ComponentModel;

#endregion

namespace Bellero.Infrastructure.Interfaces.Variables
{
    /// <summary>
    /// Row of the variable editor; raises change notifications for binding.
    /// </summary>
    public interface IVariableItemViewModel : INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Gets or Sets ArrayEnabled
        /// </summary>
        bool ArrayEnabled { get; set; }

        /// <summary>
        /// False when the name may not be edited.
        /// </summary>
        bool NameEdittable { get; }

        /// <summary>
        /// Gets Is Not Array Parent.
        /// </summary>
        /// <value>
        /// The is not array parent.
        /// </value>
        bool NotArrayParent { get; }

        /// <summary>
        /// Gets or sets the Name of the account Source.
        /// </summary>
        /// <value>
        /// The account name source.
        /// </value>
        string Source { get; set; }

        #endregion
    }
}
