using System.Collections.Generic;
using System.Security;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Project
{
    /// <summary>
    ///     Represents project settings.
    /// </summary>
    public interface IProjectSettings: IDataModel, IPropertyObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the boolean properties contains the settings for enabling data security.
        /// </summary>
        bool Enable { get; set; }

        /// <summary>
        /// Gets the password.
        /// </summary>
        SecureString Password { get; set; }

        /// <summary>
        /// Gets the boolean properties contains the settings for enabling password rule
        /// which accepts password with 8 character length or more AND have a combination of letters and number. 
        /// </summary>
        bool ComplexPasswordEnable { get; set; }

        /// <summary>
        /// Gets the password hint.
        /// </summary>
        string Hint { get; set; }

        /// <summary>
        /// Gets the boolean properties contains the settings for showing the dialog
        /// to the user after project save operation. 
        /// </summary>
        bool CanShowOnSave { get; set; }

        /// <summary>
        /// Gets the boolean properties contains the settings for showing the dialog
        /// to the user after project download operation. 
        /// </summary>
        bool CanShowOnDownload { get; set; }

        /// <summary>
        /// Sets the project settings in the xml.
        /// </summary>
        /// <param name="defaults"></param>
        void SetDefaults(IList<IProperty> defaults);
    }
}
