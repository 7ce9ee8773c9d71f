using System;
using System.Collections.Generic;
using Domain.Core.BindingSystem;
using Domain.Core.Common;

namespace Domain.Core.CrossReferenceManagement
{
    /// <summary>The references that are not bindings: texts written directly, and security levels.</summary>
    public enum NonBindingSourceType
    {
        SecurityLevel,
        DirectText
    }

    /// <summary>Whether a replace writes the whole binding text or only one name in it.</summary>
    public enum ReplaceOption
    {
        FullReplace,
        Partial
    }

    /// <summary>A scope the search is limited to, with the screen or content id for the scopes that take one.</summary>
    public class ScopeParameterItem
    {
        public TargetScope TargetScope { get; set; }

        public int TargetId { get; set; }
    }

    /// <summary>A security-level condition: the comparison ("==", "&gt;=", ...) and the level.</summary>
    public class SecurityLevelData
    {
        public SecurityLevelData(string expression, int value)
        {
            Expression = expression;
            Value = value;
        }

        public string Expression { get; }

        public int Value { get; }
    }

    public abstract class SearchInfoBase
    {
        public string SearchText { get; set; }

        /// <summary>The scopes to search; none means all.</summary>
        public IList<ScopeParameterItem> ScopeParameters { get; set; }

        public StoreInfo StoreInfo { get; set; }

        public bool IsCaseSensitive { get; set; }
    }

    /// <summary>Searches the bindings of one type for a name.</summary>
    public class BindingSearchInfo : SearchInfoBase
    {
        public BindingType BindingType { get; set; }
    }

    /// <summary>Searches the converters the bindings use for a converter's name.</summary>
    public class BindingConverterSearchInfo : SearchInfoBase
    {
    }

    public class NonBindingSearchInfo : SearchInfoBase
    {
        public NonBindingSourceType SearchType { get; set; }

        public SecurityLevelData SecurityLevelData { get; set; }
    }

    public abstract class ReplaceInfoBase
    {
        public string ReplaceText { get; set; }

        public StoreInfo StoreInfo { get; set; }
    }

    /// <summary>Replaces names in the bindings <see cref="BindingIds"/> names among the hits <see cref="TargetInfo"/> holds.</summary>
    public class BindingReplaceInfo : ReplaceInfoBase
    {
        public ICollection<Guid> BindingIds { get; set; }

        public IList<BindingReferenceItem> TargetInfo { get; set; }

        public ReplaceOption ReplaceOption { get; set; }

        /// <summary>For a partial replace: the name in the binding text that is replaced; null replaces the name the search found.</summary>
        public string ObjectNameToReplace { get; set; }

        public BindingType SearchedObjectType { get; set; }
    }

    public class BindingConverterReplaceInfo : ReplaceInfoBase
    {
        public ICollection<Guid> BindingIds { get; set; }

        public IList<BindingReferenceItem> TargetInfo { get; set; }
    }

    public class NonBindingReplaceInfo : ReplaceInfoBase
    {
        public NonBindingSourceType SourceType { get; set; }

        public IList<NonBindingReferenceItem> TargetInfo { get; set; }
    }

    /// <summary>What a replace does beside writing the texts.</summary>
    public class ReplaceAdditionalOption
    {
        /// <summary>Whether the text-script form of a replaced script is dropped, so the script is generated again.</summary>
        public bool RemoveTextScript { get; set; }
    }
}
