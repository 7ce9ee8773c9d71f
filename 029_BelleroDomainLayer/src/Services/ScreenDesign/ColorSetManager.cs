/*
 * Loads color sets lazily from a Colors script under the application's CommonScripts folder,
 * localizes their display names, and tracks which set is selected. The set list, its id list and
 * the selection are each built on first access by private properties that call
 * InitializeColorSets. That method also picks the default selection from the DefaultColor app
 * setting. The selection is saved and restored as a "ColorSet" dictionary holding an "Id", and
 * every write to SelectedColorSetId raises ColorSetChanged. Color ids by name are read separately
 * from the script global ColorTable.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.Infrastructure.Constants;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using WPFLocalizeExtension.Extensions;



namespace Bellero.DomainLayer.Services.ScreenDesign
{
    internal sealed class ColorSetManager : IColorSetManager, IDictionarySerializer
    {
        public ColorSetManager(IScriptAccessService script, IHiddenFeatureService hiddenFeature)
        {
            scriptAccessService = script;
            this.hiddenFeature = hiddenFeature;
            Initialize();
        }

        /// <summary>
        /// Resolves both dependencies through DomainServiceLocator.Default and passes them to the
        /// main constructor.
        /// </summary>
        public ColorSetManager()
            : this(DomainServiceLocator.Default.Resolve<IScriptAccessService>(),
                   DomainServiceLocator.Default.Resolve<IHiddenFeatureService>())
        {

        }

        public event EventHandler ColorSetChanged;

        public IEnumerable<IColorSet> ColorSets
        {
            get { return colorSets; }
        }

        public int SelectedColorSetId
        {
            get { return _selectedColorSetId; }
            // Every assignment raises ColorSetChanged, even when the value does not change.
            set
            {
                _selectedColorSetId = value;
                OnColorSetChanged();
            }
        }

        private IScriptTable Script
        {
            get
            {
                // When no target file is found, null is returned and nothing is cached, so the
                // lookup runs again on the next access.
                if (_script is null)
                {
                    string targetFile = FileHelper.GetTargetFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CommonScripts", "Colors"), "Colors");
                    if (targetFile == null) return null;
                    _script = scriptAccessService.Get(targetFile, false);
                }
                return _script;
            }
        }

        public IList<Tuple<string, int>> GetColorIds()
        {
            IList<Tuple<string, int>> addColorIds = new List<Tuple<string, int>>();
            // Reads the ColorTable global directly rather than through the Script property; the
            // list stays empty when the global is missing.
            var colorsTable = scriptAccessService.GetGlobal("ColorTable");
            if (colorsTable != null)
            {
                foreach (var colors in colorsTable.ToDictionary())
                {
                    addColorIds.Add(new Tuple<string, int>(colors.Key, (int)colors.Value.ToValue()));
                }
            }
            return addColorIds;
        }

        public IColorSet GetColorSet(int id)
        {
            var colorset = colorSets.FirstOrDefault(s => s.Id == id);
            // An unknown id falls back to the first set; with no sets loaded, First throws
            // InvalidOperationException.
            if (colorset == null) return colorSets.First();
            return colorset;
        }

        public IEnumerable<int> GetColorSetIds()
        {
            return colorSetIds;
        }

        public IDictionary<string, object> GetSaveDictionary()
        {
            // Produces the shape InitializeData reads back, e.g. { ColorSet: { Id: 3 } }; reading
            // SelectedColorSetId here can trigger the first load.
            return new Dictionary<string, object>
            {
                { "ColorSet", new Dictionary<string, object>
                    {
                        { "Id", SelectedColorSetId }
                    }
                }
            };
        }

        public void InitializeData(IList<object> data)
        {
            if (data == null) return;

            // Only the first dictionary containing a ColorSet key is used, and from it the first
            // dictionary-valued entry, whatever that entry's key is.
            IDictionary<string, object> colorSetDictionary = data.OfType<IDictionary<string, object>>().FirstOrDefault(x => x.ContainsKey("ColorSet"));

            if (colorSetDictionary == null) return;

            IDictionary<string, object> colorset = colorSetDictionary.Values.OfType<IDictionary<string, object>>().FirstOrDefault();

            if (colorset == null) return;

            if (colorset.ContainsKey("Id"))
            {
                // The stored Id must be a boxed long, or the unboxing cast throws. FirstOrDefault
                // yields 0 when the id is not among the loaded ids.
                var colorSetId = GetColorSetIds().FirstOrDefault(x => x == (int)(long)colorset["Id"]);

                // Example: a saved Id 7 with loaded ids 1, 2 and 3 gives 0, so id 1 is selected;
                // the assignment raises ColorSetChanged.
                SelectedColorSetId = 0 < colorSetId ? colorSetId : GetColorSetIds().First();
            }
        }

        public int QueryColorIdByName(string text)
        {
            int colorId = 0;

            var colorsTable = scriptAccessService.GetGlobal("ColorTable");

            if (colorsTable != null)
            {
                // When no key matches, the default pair has a null Value, so the method returns 0,
                // as it also does when the table is missing.
                var colors = colorsTable.ToDictionary().FirstOrDefault(x => x.Key == text);

                if (colors.Value != null)
                {
                    colorId = (int)colors.Value.ToValue();
                }
            }

            return colorId;
        }

        public void Refresh()
        {
            if (colorSets.Any())
            {
                ColorSets.ForEach(x =>
                {
                    // Spaces are removed to form the resource key, e.g. "Dark Blue" looks up the
                    // prefix plus "DarkBlue" and falls back to "DarkBlue" when no localized value
                    // exists.
                    var targetName = x.Name?.ToString().Replace(" ", string.Empty);
                    x.ColorSetDisplayName = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + targetName, null, null) ?? targetName;
                });
            }
        }

        private void Initialize()
        {

        }

        private void InitializeColorSets()
        {
            // This assignment comes first so that the colorSets getter sees a non-null list inside
            // this method and does not re-enter it. The list stays empty when the script cannot be
            // found, and then the selection is left untouched.
            colorSets = new List<IColorSet>();

            if (Script == null) return;

            foreach (var item in Script.Mapping())
            {
                // Each mapping key must parse as an integer in invariant culture, or int.Parse
                // throws.
                colorSets.Add(new ColorSet(int.Parse(item.Key, System.Globalization.CultureInfo.InvariantCulture),
                                          item.Value as IDictionary<string,object>));
            }

            if (colorSets.Any())
            {
                ColorSets.ForEach(x =>
                {
                    var targetName = x.Name?.ToString().Replace(" ", string.Empty);
                    x.ColorSetDisplayName = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + targetName, null, null) ?? targetName;
                });
                var defaultColor = ConfigurationManager.AppSettings["DefaultColor"];
                // SingleOrDefault throws when more than one set has the configured name.
                var colorSetId = colorSets.SingleOrDefault(x => x.Name == defaultColor)?.Id;
                _selectedColorSetId = colorSetId ?? colorSets.First().Id;
                // A missing or unmatched DefaultColor keeps the first set selected and reports a
                // localized error under the ColorSet key.
                if (!colorSetId.HasValue)
                {
                    var errorMessageKey = "ERROR_MESSAGE_COLORSETTING_NOT_SUPPORTED";
                    var errorMessageValue = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + errorMessageKey, null, null) ?? errorMessageKey;
                    hiddenFeature.AddErrorMessage("ColorSet", errorMessageValue);
                }
            }
        }

        private void OnColorSetChanged()
        {
            ColorSetChanged?.Invoke(this, EventArgs.Empty);
        }

        private IEnumerable<int> colorSetIds
        {
            get
            {
                if (_colorSetIds == null)
                {
                    if (_colorSets == null)
                    {
                        InitializeColorSets();
                    }
                    // The cached Select is deferred, so it enumerates the list instance that
                    // colorSets held at the time it was cached.
                    colorSetIds = colorSets.Select(s => s.Id);
                }
                return _colorSetIds;
            }
            set
            {
                _colorSetIds = value;
            }
        }

        private IList<IColorSet> colorSets
        {
            get
            {
                if (_colorSets == null)
                {
                    InitializeColorSets();
                }
                return _colorSets;
            }
            set
            {
                _colorSets = value;
            }
        }

        private IEnumerable<int> _colorSetIds;

        private IList<IColorSet> _colorSets;

        private IScriptTable _script;

        private int _selectedColorSetId
        {
            get
            {
                // The first read, unless a write came earlier, runs InitializeColorSets so that
                // the default selection is in place; that call writes through the setter, which
                // also sets the flag.
                if (!_selectedColorSetIdFirstContact)
                {
                    _selectedColorSetIdFirstContact = true;
                    InitializeColorSets();
                }
                return __selectedColorSetId;
            }
            set
            {
                // A write counts as first contact, so an explicitly set selection is not replaced
                // by the default on a later read.
                _selectedColorSetIdFirstContact = true;
                __selectedColorSetId = value;
            }
        }

        private int __selectedColorSetId;

        private bool _selectedColorSetIdFirstContact;

        private IHiddenFeatureService hiddenFeature;

        private IScriptAccessService scriptAccessService;
    }
}
