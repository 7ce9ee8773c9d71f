namespace BRASANO.MiviTia.Interfaces.Internal
{
    /// <summary>
    /// Marks an undoable command that updates one value; such commands merge into one another.
    /// </summary>
    public interface IUpdateCommand
    {
    }
}
