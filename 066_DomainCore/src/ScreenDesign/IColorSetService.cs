using System.Collections.Generic;

namespace Domain.Core.ScreenDesign
{
    /// <summary>
    /// The colour sets the screens use.
    /// </summary>
    public interface IColorSetService
    {
        /// <summary>The number of the colour set the project uses; negative while no colour set is chosen.</summary>
        int SelectedColorSetNumber { get; }

        /// <summary>The colour set under the number in the colour sets' script.</summary>
        ColorSet GetColorSetByIndex(int index);

        /// <summary>The colour sets of the colour sets' script.</summary>
        IList<ColorSet> ColorSets { get; }

        /// <summary>The name of the colour set the project uses; setting it selects the set of that name.</summary>
        string SelectedColorSetName { get; set; }

        /// <summary>The colour set of that name; null when none has it.</summary>
        ColorSet GetColorSetByName(string name);
    }
}
