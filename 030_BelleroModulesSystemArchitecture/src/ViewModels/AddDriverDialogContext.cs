/*
 * Holds the add-driver dialog's result. On confirmation the add-driver view model fills it with
 * the chosen series and model internal names, the series display name, and extra data.
 */
using Bellero.Core.ApplicationServices;
using System.Collections.Generic;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class AddDriverDialogContext : DialogContext
    {
        #region properties

        public string InternalName { get; set; }
        public string EquipmentInternalName { get; set; }
        public Dictionary<string, object> Data { get; set; }

        public string DisplayName { get; set; }
        #endregion // properties
    }
}
