using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Services;
using Bellero.ScriptServices;
using Domain.Core.ScreenDesign;

namespace Bellero.Main.Common
{
    /// <summary>
    /// The colour set service that the domain services hand out: the colour sets of the script in CommonScripts/Colors
    /// (each set under its number, with its Name), read on first use; the set named by the appSetting DefaultColor is
    /// selected, else the first.
    /// </summary>
    public class ColorSetService : IColorSetService
    {
        private readonly IScriptProvider _scriptProvider;
        private IList<ColorSet> _colorSets;
        private int _selectedColorSetNumber = -1;

        public ColorSetService(IScriptProvider scriptProvider)
        {
            _scriptProvider = scriptProvider;
        }

        public int SelectedColorSetNumber
        {
            get
            {
                _ = ColorSets;
                return _selectedColorSetNumber;
            }
        }

        /// <summary>An unknown number gives the first set, as the colour set manager does.</summary>
        public ColorSet GetColorSetByIndex(int index) => ColorSets.FirstOrDefault(s => s.Id == index) ?? ColorSets.First();

        private IList<ColorSet> ColorSets => _colorSets ?? (_colorSets = ReadColorSets());

        private IList<ColorSet> ReadColorSets()
        {
            var colorSets = new List<ColorSet>();
            var targetFile = FileHelper.GetTargetFile(Path.Combine(FilePaths.CommonScriptsPath, "Colors"), "Colors");
            if (targetFile == null)
            {
                return colorSets;
            }

            foreach (var item in _scriptProvider.Get(targetFile, false).Mapping())
            {
                var data = item.Value as IDictionary<string, object>;
                object name = null;
                data?.TryGetValue("Name", out name);
                colorSets.Add(new ColorSet(int.Parse(item.Key, CultureInfo.InvariantCulture), name?.ToString()));
            }

            if (colorSets.Any())
            {
                var defaultColor = ConfigurationManager.AppSettings["DefaultColor"];
                _selectedColorSetNumber = colorSets.SingleOrDefault(x => x.Name == defaultColor)?.Id ?? colorSets.First().Id;
            }

            return colorSets;
        }
    }
}
