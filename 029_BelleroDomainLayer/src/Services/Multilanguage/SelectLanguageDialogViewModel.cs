using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models;
using Bellero.ScriptServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Multilanguage;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Multilanguage
{
    /// <summary>
    /// The view model to set data for SelectLanguageDialog.
    /// </summary>
    internal class SelectLanguageDialogViewModel : DataModel
    {
        private Tuple<string, string> _selectedFile;
        private List<Tuple<string, string>> _files = new List<Tuple<string, string>>();

        /// <summary>
        /// Initializes a new instance of the SelectLanguageDialogViewModel class.
        /// </summary>
        /// <param name="regionInfoList">The region information list.</param>
        /// <param name="regionId">The select region identifier.</param>
        /// <param name="scriptService">The script service.</param>
        /// <param name="publisher">The event publisher.</param>
        public SelectLanguageDialogViewModel(IEnumerable<IRegionInfo> regionInfoList, int regionId, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            // This entry always comes first, so the list is never empty and the default selection
            // below always exists.
            this._files.Add(new Tuple<string, string>("Language Region", "LanguageRegion.lua"));
            if (regionInfoList != null)
            {
                // Each region adds a pair such as ("3:German", "LanguageID3.lua") for RegionID 3
                // and RegionName "German"; the ID is formatted invariantly so file names do not
                // vary with the UI culture.
                regionInfoList.ForEach(x => this._files.Add(new Tuple<string, string>(string.Format(CultureInfo.InvariantCulture, "{0}:{1}", x.RegionID.ToString(CultureInfo.InvariantCulture), x.RegionName), string.Format(CultureInfo.InvariantCulture, "LanguageID{0}.lua", x.RegionID.ToString(CultureInfo.InvariantCulture)))));
            }

            //Select the first item of this._files as default value;
            this._selectedFile = this._files.First(x => true);
        }

        /// <summary>
        /// Gets the display name list and its file name pairs.
        /// </summary>
        /// <value>The display name list and its file name pairs.</value>
        public List<Tuple<string, string>> Files
        {
            get { return _files; }
        }

        /// <summary>
        /// Gets or sets the current selected file information.
        /// Item1: File name, item2: File full path.
        /// </summary>
        public Tuple<string, string> SelectedFile
        {
            get { return _selectedFile; }
            // Item1 is the display text shown by the combo box and Item2 is the script file name,
            // despite what the summary above says.
            set { this.SetProperty(ref _selectedFile, value); }
        }

        /// <summary>
        /// Feedback items are not created for this view model.
        /// </summary>
        /// <param name="propertyName">The name of property.</param>
        /// <param name="errorIdentifier">The error identifier.</param>
        /// <returns>Always null.</returns>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // Returning null means this view model never produces feedback items for validation
            // errors.
            return null;
        }
    }
}
