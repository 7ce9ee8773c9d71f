namespace BRASANO.MiviTia.Interfaces
{
    /// <summary>
    /// Marks an item of the tool chest: dragged onto the editor, it is placed on the screen.
    /// </summary>
    public interface IToolChestContent
    {
    }
}
