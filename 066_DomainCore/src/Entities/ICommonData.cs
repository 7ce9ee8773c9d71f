namespace Domain.Core.Entities
{
    /// <summary>
    /// Data all parts of a project share.
    /// </summary>
    public interface ICommonData
    {

    }
}
