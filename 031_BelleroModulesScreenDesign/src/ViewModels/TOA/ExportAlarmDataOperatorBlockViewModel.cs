using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class ExportAlarmDataOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        #region Constructors
        public ExportAlarmDataOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Built once and shared, since enum values never change at run time.
        /// </summary>
        public static IEnumerable ExportAlarmMode { get; } = System.Enum.GetValues(typeof(ExportAlarmMode));

        /// <summary>
        /// Gets or sets whether its "Append to existing file".
        /// <para>
        /// Calculation result: Null/False
        /// </para>
        /// </summary>
        public bool AppendToExistingFile
        {
            get { return Model.AppendToExistingFile; }
            set { Model.AppendToExistingFile = value; }
        }

        /// <summary>
        /// Gets or sets whether its "Export latest data".
        /// <para>
        /// Calculation result: Null/False
        /// </para>
        /// </summary>
        public bool ExportLatestData
        {
            get { return Model.ExportLatestData; }
            set { Model.ExportLatestData = value; }
        }

        /// <summary>
        /// Exposed publicly so the view can bind straight to the token.
        /// </summary>
        public ExportAlarmDataOperatorToken Model => GetModel<ExportAlarmDataOperatorToken>();

        /// <summary>
        /// Gets or sets the current selected export mode.
        /// </summary>
        public DomainLayer.Interface.ExportAlarmMode SelectedOperation
        {
            get { return Model.SelectedOperation; }
            set { Model.SelectedOperation = value; }
        }
        #endregion
    }
}
