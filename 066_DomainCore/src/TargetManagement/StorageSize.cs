namespace Domain.Core.TargetManagement
{
    /// <summary>One storage row of the target's storage view (the key names its localized title); the view marks the row whose validation failed.</summary>
    public class StorageSize
    {
        public StorageSize(string storageKey)
        {
            StorageKey = storageKey;
        }

        public string StorageKey { get; }

        public bool HasError { get; set; }

        public string ErrorMessageKey { get; set; }
    }
}
