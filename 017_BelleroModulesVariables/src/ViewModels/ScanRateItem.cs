/*
 * Presents a ScanRate as an editable grid row. Interval is read through the base value store and
 * falls back to 0, and the default scan rate's name is locked.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    using Domain.Core.VariableManagement;
    using Bellero.Core.TabManagement;

    public class ScanRateItem : GridViewItem<ScanRate>
    {
        #region Constructor

        public ScanRateItem(ScanRate scanRate)
            : base(scanRate)
        {
        }

        #endregion Constructor

        #region Public Properties

        public int Interval
        {
            get => GetValueOrDefault(0);
            set => SetValue(value);
        }

        #endregion Public Properties

        #region Protected Methods

        protected override bool CanEditProperty(string propertyName)
        {
            // Only Name is ever refused, and only when the model is named DefaultScanRate. Every
            // other property stays editable.
            return propertyName != "Name" || Model.Name != "DefaultScanRate";
        }

        #endregion Protected Methods
    }
}
