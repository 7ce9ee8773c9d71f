namespace Domain.Core.PropertySystem
{
    /// <summary>A colour as the colour editor gives it: the colour, and whether it is taken from the colour set by its index.</summary>
    public class ColorValue
    {
        public object Value { get; set; }

        public bool IsColorIdUsed { get; set; }
    }
}
