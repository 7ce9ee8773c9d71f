namespace Domain.Core.ScreenDesign
{
    /// <summary>A colour set of the colour sets' script: its number and name.</summary>
    public class ColorSet
    {
        public ColorSet(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }

        public string Name { get; }
    }
}
