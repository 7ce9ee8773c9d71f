using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using Bellero.Core.Events;
using Bellero.DomainLayer.Services;
using Bellero.ScriptServices;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;

namespace Bellero.Main.Common
{
    /// <summary>
    /// The colour set service that the domain services hand out: the colour sets of the script in CommonScripts/Colors
    /// (each set under its number, with its Name), read on first use; the set named by the appSetting DefaultColor is
    /// selected, else the first. Selecting a set by name publishes ColorSetChangedEventArgs.
    /// </summary>
    public class ColorSetService : IColorSetService
    {
        private readonly IScriptProvider _scriptProvider;
        private readonly IEventManager _eventManager;
        private IList<ColorSet> _colorSets;
        private int _selectedColorSetNumber = -1;

        public ColorSetService(IScriptProvider scriptProvider, IEventManager eventManager)
        {
            _scriptProvider = scriptProvider;
            _eventManager = eventManager;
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

        public IList<ColorSet> ColorSets => _colorSets ?? (_colorSets = ReadColorSets());

        public string SelectedColorSetName
        {
            get => ColorSets.FirstOrDefault(s => s.Id == _selectedColorSetNumber)?.Name;
            set
            {
                _selectedColorSetNumber = ColorSets.First(s => s.Name == value).Id;
                _eventManager.Publish(new ColorSetChangedEventArgs(value));
            }
        }

        public ColorSet GetColorSetByName(string name) => ColorSets.FirstOrDefault(s => s.Name == name);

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
