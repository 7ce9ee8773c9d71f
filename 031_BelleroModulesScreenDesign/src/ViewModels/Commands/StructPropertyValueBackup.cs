/*
 * Serializable map from sub-property full names to backed-up values; both public constructors
 * compare keys ordinally (case-sensitive), and the protected constructor rebuilds the dictionary
 * from serialized data.
 */
using System;
using System.Collections.Generic;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    /// <summary>
    /// Stores the sub-property names and their respective property values.
    /// </summary>
    [Serializable]
    public class StructPropertyValueBackup : Dictionary<string, object>
    {
        public StructPropertyValueBackup() : base(StringComparer.Ordinal)
        {
        }

        public StructPropertyValueBackup(int capacity) : base(capacity, StringComparer.Ordinal)
        {
        }

        protected StructPropertyValueBackup(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext streamingContext) : base(info, streamingContext)
        {
        }
    }
}
