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
    }
}
