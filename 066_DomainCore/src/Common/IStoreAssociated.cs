namespace Domain.Core.Common
{
    /// <summary>A view whose content belongs to one store.</summary>
    public interface IStoreAssociated
    {
        StoreInfo StoreInfo { get; }
    }
}
