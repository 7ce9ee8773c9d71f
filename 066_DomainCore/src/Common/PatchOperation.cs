namespace Domain.Core.Common
{
    /// <summary>What a <see cref="PatchOperation"/> does to the property at its path.</summary>
    public enum PatchOperationType
    {
        /// <summary>Sets the property to the value, as <see cref="IPatch{T}.Replace"/>.</summary>
        Set,

        /// <summary>Inserts list elements, as <see cref="IPatch{T}.Add"/>; the value is the <see cref="PropertyCopyOption"/>.</summary>
        Add,

        /// <summary>Removes list elements, as <see cref="IPatch{T}.Remove"/>.</summary>
        Remove
    }

    /// <summary>One step of a patch: the property path and what is done to it.</summary>
    public sealed class PatchOperation
    {
        public PatchOperation(PatchOperationType type, string path, object value)
        {
            Type = type;
            Path = path ?? throw new System.ArgumentNullException(nameof(path));
            Value = value;
        }

        public PatchOperationType Type { get; }

        public string Path { get; }

        public object Value { get; }
    }
}
