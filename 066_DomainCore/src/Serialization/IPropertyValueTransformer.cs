using Domain.Core.PropertySystem;

namespace Domain.Core.Serialization
{
    /// <summary>Changes how a property of a property object is written: left out, or written as another value.</summary>
    public interface IPropertyValueTransformer
    {
        /// <summary>The value to write instead of <paramref name="value"/>; null to write it as it is.</summary>
        TransformResult Transform(PropertyObject propertyObject, string propertyName, string propertyType, object value);
    }

    public sealed class TransformResult
    {
        public TransformResult(object value)
        {
            Value = value;
        }

        private TransformResult()
        {
            IsIgnored = true;
        }

        /// <summary>The property is not written.</summary>
        public static TransformResult Ignore { get; } = new TransformResult();

        public bool IsIgnored { get; }

        public object Value { get; }
    }
}
