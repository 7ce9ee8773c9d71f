using System.Collections.Generic;

namespace JaldeMex.SymbolSharing.EVBERENPacDrive
{
    /// <summary>One dimension of an array as the source gives it: its first index and its size.</summary>
    internal class DimensionDefinition
    {
        public int StartIndex;
        public int Size;
    }

    /// <summary>
    /// Looks among the link's existing data types for an array of the same element kind,
    /// element type, string length and dimensions, so that an update reuses it.
    /// </summary>
    internal class ArrayMatcher
    {
        public DataTypeKind MatchingKind;
        public DataTypeBase MatchingComplexType;
        public int MatchingStringLength;
        public readonly List<DimensionDefinition> MatchingDimensions = new List<DimensionDefinition>();

        /// <summary>The first matching array, marked as updated; null when none matches.</summary>
        public ArrayDataType FindMatchingArray(Dictionary<string, ExistingDataType> ExistingDataTypes)
        {
            foreach (ExistingDataType Candidate in ExistingDataTypes.Values)
            {
                ArrayDataType Array = Candidate.TheDataType as ArrayDataType;
                if (Array == null || !Matches(Array)) continue;
                Candidate.HasBeenUpdated = true;
                return Array;
            }
            return null;
        }

        private bool Matches(ArrayDataType Array)
        {
            if (MatchingComplexType != null)
            {
                if (Array.DimensionAttachedType != MatchingComplexType) return false;
            }
            else if (Array.DimensionAttachedType != null || Array.DimensionTypeKind != MatchingKind) return false;
            if (Array.StringLength != MatchingStringLength) return false;
            if (Array.Dimensions.Count != MatchingDimensions.Count) return false;
            for (int i = 0; i < MatchingDimensions.Count; i++)
            {
                if (Array.Dimensions[i].StartIndex != MatchingDimensions[i].StartIndex) return false;
                if (Array.Dimensions[i].Size != MatchingDimensions[i].Size) return false;
            }
            return true;
        }
    }
}
