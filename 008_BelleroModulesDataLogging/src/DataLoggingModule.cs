/*
 * Wires the data logging module into the host. The base class is given the type register setting
 * name from ConfigurationFileMapSettingName. InitializeDependencies resolves the screen controller
 * that the ScreenController property then returns.
 */
namespace Bellero.Modules.DataLogging
{
    using Bellero.Core;
    using Bellero.Core.ViewManagement;
    using Bellero.Shared;
    using Bellero.UI.Shared.Common;

    public class DataLoggingModule : ModuleBase
    {
        #region Fields

        // Screen controllers
        private ScreenControllerBase _screenController;

        #endregion

        #region Constructors and Destructor
 
        public DataLoggingModule(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns null until InitializeDependencies has assigned the field.
        /// </summary>
        protected override ScreenControllerBase ScreenController
        {
            get { return this._screenController; }
        }

        #endregion

        #region Methods
 
        protected override string ConfigurationFileMapSettingName()
        {
            return "DataLoggingTypeRegister";
        }

        protected override void InitializeDependencies()
        {
            _screenController = this.UiServiceProvider.Resolve<DataLoggingScreenController>();  
        }

        #endregion
    }
}
