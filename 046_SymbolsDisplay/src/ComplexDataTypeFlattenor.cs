using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
    /// <summary>
    /// Flats out the labels of fields of structures, function blocks and arrays of the data type set in <see cref="DataTypeToFlat"/><br />
    /// Intermediate labels of a flat label are added depending on the setting of <see cref="WithIntermediateLevels"/>.<br />
    /// There is a indentation mechanism to show the depth level, i.e. the following tree<br />
    /// |---LEVEL1 (data type = STR)<br />
    /// |   |---LEVEL2 (data type = STR)<br />
    /// |   |   |---INTField (data type = INT)<br />
    /// will produce:<br />
    /// |---LEVEL1<br />
    /// |     |---LEVEL2 (data type = STR)<br />
    /// |     |     |---INTField (data type: INT)<br />
    /// while<br />
    /// |---LEVEL1
    /// |     |---LEVEL2.INTField (data type: INT)<br />
    /// if <see cref="WithIntermediateLevels"/> is false<br /><br />
    ///
    /// Named variables have a prefix built in the same way, as
    ///  - IndentationPrefix SymbolName: ResolvedDatatype<br />
    /// e.g.<br />
    ///  - |   |---SymbolName : STR<br />
    ///  
    /// </summary>
    public class ComplexDataTypeFlattenor
    {
        /// <summary>
        /// Current level of depth of the current item within the tree
        /// </summary>
        int _DepthLevel;
        /// <summary>
        /// String representing the combined indentation depths from 0 to <see cref="_DepthLevel"/>
        /// </summary>
        string _DepthLevelString = "";
        /// <summary>
        /// Datatype whose fields are flattened, see <see cref="DataTypeToFlat"/>
        /// </summary>
        JaldeMex.SymbolSharing.DataTypeBase _DataTypeToFlat;

        /// <summary>
        /// Collection of flattened fields
        /// </summary>
        IList _FlatList;

        /// <summary>
        /// after changing the flattened list recalculates the flattend list
        /// </summary>
        public IList FlatList
        {
          // Assigning a list clears it and refills it at once when a data type is already set, so
          // any entries the caller put in beforehand are lost.
          get { return _FlatList; }
          set
          {
            _FlatList = value;
            TryPopulate();
          } 
        }

        /// <summary>
        /// Set the datatype to flat fields for
        /// </summary>
        public DataTypeBase DataTypeToFlat
        {
          get
          {
            return _DataTypeToFlat;
          }
          set
          {
            // The handler is detached from the old data type before the reference is replaced, so
            // a type that is no longer shown cannot trigger a refresh of this list.
            if (_DataTypeToFlat != null)
            {
              _DataTypeToFlat.OnItemModified -= WhenDataTypeToFlatOnItemModified;
            }
            _DataTypeToFlat = value;
            // Both the old and the new value are cast to DataTypeListItem, so any data type
            // assigned here must derive from it or the setter throws InvalidCastException.
            if (_DataTypeToFlat != null)
            {
              _DataTypeToFlat.OnItemModified += WhenDataTypeToFlatOnItemModified;
            }
            TryPopulate();
          }
        }

        /// <summary>
        /// Does the flattened fields include fields from any intermediate levels?<br />
        /// I.e. given the following structures and fields:<br />
        ///  a: INT<br />
        ///  - STR1<br />
        ///    - b: INT<br />
        ///    - STR2<br />
        ///      - c: INT<br />
        /// The flattend list will show:<br />
        ///  - a<br />
        ///  - STR1.b<br />
        ///  - STR1.STR2.c<br />
        /// if WithIntermediateLevels is set to false<br />
        /// Or<br />
        ///  - a<br />
        ///  - STR1<br />
        ///  - b<br />
        ///  - STR2<br />
        ///  - c<br />
        /// if WithIntermediateLevels is set to true
        /// </summary>
        bool _WithIntermediateLevels = true;
        /// <summary>
        /// Controls, or queries the setting for, whether intermediate flattend fields are also added to the list.<br />
        /// By default the flattening mechanism adds all flattend field names, plus all intermediate flatten structure or function block level names.
        /// Set this value if this is changed
        /// </summary>
        public bool WithIntermediateLevels
        {
          get
          {
            return _WithIntermediateLevels;
          }
          set
          {
            // Refilling happens only when the value actually changes, so setting the same value
            // again leaves the list untouched.
            if (_WithIntermediateLevels != value)
            {
              _WithIntermediateLevels = value;
              TryPopulate();
            }
          }
        }

        /// <summary>
        /// walks the given <b>datatype</b> and fills the flat list.<br />
        /// </summary>
        public void PopulateList()
        {
          // TryPopulate reports false when either the list or the data type is null; this public
          // entry point turns that case into an exception, while the setters call TryPopulate and
          // stay quiet.
          if (!TryPopulate())
          {
            throw new InvalidOperationException("List or Datatype not set");
          }
        }

        bool TryPopulate()
        {
          // The list is cleared whenever it exists, even when no data type is set, so it never
          // keeps entries from an earlier data type.
          if (_FlatList != null)
          {
            _FlatList.Clear();
          }
          if ((_FlatList != null) && (_DataTypeToFlat != null))
          {
            // Depth is reset and then raised once, so top-level entries get the prefix "|---"
            // (depth 1) and are not printed at depth 0.
            _DepthLevel = 0;
            _DepthLevelString = "";
            IncrementPreStringLevel();
            switch (_DataTypeToFlat.Kind)
            {
              case ComplexDataTypeKind.Structure:
                RecursivePrintFields(_DepthLevel, (_DataTypeToFlat as StructureDataType).Fields, "");
                break;
              case ComplexDataTypeKind.FunctionBlock:
                RecursivePrintFields(_DepthLevel, (_DataTypeToFlat as FunctionBlockDataType).InputFields, "");
                RecursivePrintFields(_DepthLevel, (_DataTypeToFlat as FunctionBlockDataType).InOutFields, "");
                RecursivePrintFields(_DepthLevel, (_DataTypeToFlat as FunctionBlockDataType).OutputFields, "");
                // For a nested function block only the input, in-out and output fields are listed,
                // while the top-level function block also lists its parameters.
                RecursivePrintFields(_DepthLevel, (_DataTypeToFlat as FunctionBlockDataType).Parameters, "");
                break;
              case ComplexDataTypeKind.Array:
                ArrayDataType TheArray = _DataTypeToFlat as ArrayDataType;
                // Only the first dimension is passed in; the recursion reaches the later
                // dimensions through Order and BelongsTo.
                CalculateFlatIndexOfArray(TheArray.Dimensions[0], TheArray.Dimensions.Count, TheArray.Name + "[", _DepthLevel);
                break;
              default:
                // No other data types are allowed here
                break;
            }
            return true;
          }
          return false;
        }

        void RecursivePrintFields(int DataTypeDepthLevel, FieldList fields, string PrefixString)
        {
          foreach (Field field in fields)
          {
            if (_WithIntermediateLevels)
            {
              // With intermediate levels on, every field is added before its children, including
              // structure, function block and array fields; with them off, only leaf fields are
              // added, in the default branch below.
              AddElement(PrefixString + field.Name, field.UserVisibleTypeName);
            }
            switch (field.DataTypeKind)
            {
            case DataTypeKind.Structure:
              // The nested type is looked up by ID in the data type collection of the link that
              // owns the flattened type; if nothing is found, or the result is not a structure,
              // the field's children are skipped.
              StructureDataType FoundStruct = _DataTypeToFlat.AttachedToLink.DataTypes.GetByID(
                      field.AttachedType.ID) as StructureDataType;
              if (FoundStruct != null)
              {
                string STRFieldPrefixString = PrefixString;
                // Each level's increment has a matching decrement after the recursion, so the
                // indentation depth is restored before the next sibling field is printed.
                IncrementPreStringLevel();
                if (!_WithIntermediateLevels)
                {
                  // With intermediate levels off, the parent name is put in front instead, e.g.
                  // "STR1." then "STR1.STR2." ahead of a leaf "c".
                  STRFieldPrefixString += field.Name + ".";
                }
                RecursivePrintFields(DataTypeDepthLevel + 1, FoundStruct.Fields, STRFieldPrefixString);
                DecrementPreStringLevel();
              }
              break;
            case DataTypeKind.Array:
              // The array type is taken straight from AttachedType with no lookup, so FoundArray
              // is null if that type is not an ArrayDataType.
              ArrayDataType FoundArray = field.AttachedType as ArrayDataType;
              IncrementPreStringLevel();
              CalculateFlatIndexOfArray(
                      FoundArray.Dimensions[0],
                      FoundArray.Dimensions.Count,
                      PrefixString.ToString() + field.Name + "[",
                      DataTypeDepthLevel);
              DecrementPreStringLevel();
              break;
            case DataTypeKind.FunctionBlock:
              FunctionBlockDataType FoundFB = _DataTypeToFlat.AttachedToLink.DataTypes.GetByID(
                      field.AttachedType.ID) as FunctionBlockDataType;
              if (FoundFB != null)
              {
                string FBFieldPrefixString = PrefixString;
                IncrementPreStringLevel();
                if (!_WithIntermediateLevels)
                {
                  FBFieldPrefixString += field.Name + ".";
                }
                RecursivePrintFields(DataTypeDepthLevel + 1, FoundFB.InputFields, FBFieldPrefixString);
                RecursivePrintFields(DataTypeDepthLevel + 1, FoundFB.InOutFields, FBFieldPrefixString);
                RecursivePrintFields(DataTypeDepthLevel + 1, FoundFB.OutputFields, FBFieldPrefixString);
                DecrementPreStringLevel();
              }
              break;
            default:
              if (!_WithIntermediateLevels)
              {
                AddElement(PrefixString + field.Name, field.UserVisibleTypeName);
              }
              break;
          }
          }
        }

        void CalculateFlatIndexOfArray(
          ArrayDimension CurrentDimensionLevel,
          int NumberOfDimensions,
          string PreDimensionString,
          int DataTypeDepthLevel)
        {
          // Both bounds are inclusive: a dimension running from 0 to 2 produces the indexes 0, 1
          // and 2, and a dimension with EndIndex below StartIndex produces nothing.
          for (int DimensionIndex = CurrentDimensionLevel.StartIndex; DimensionIndex <= CurrentDimensionLevel.EndIndex; DimensionIndex++)
          {
            string ArrayPostString = PreDimensionString + DimensionIndex.ToString();

            // Order is taken as zero-based, so the last dimension is the one with Order equal to
            // NumberOfDimensions - 1.
            if (CurrentDimensionLevel.Order < NumberOfDimensions - 1)
            {
              // There are further dimensions, go to the next dimension level
              ArrayDimension NextDimension = CurrentDimensionLevel.BelongsTo.Dimensions[CurrentDimensionLevel.Order + 1];
              CalculateFlatIndexOfArray(
                NextDimension,
                NumberOfDimensions,
                ArrayPostString + ",",
                DataTypeDepthLevel);
            }
            else
            {
              // Last dimension reached, we can stop here.
              // ...however, the data type of the final array level might also be a structure
              switch (CurrentDimensionLevel.BelongsTo.DataTypeKind)
              {
                case DataTypeKind.Structure:
                  StructureDataType FoundStruct =
                    CurrentDimensionLevel.BelongsTo.AttachedToLink.DataTypes.GetByID(
                      CurrentDimensionLevel.BelongsTo.AttachedType.ID) as StructureDataType;
                  if (FoundStruct != null)
                  {
                    // For each element, the closing bracket and a dot are put in front of the
                    // member names, e.g. "arr[3].b".
                    RecursivePrintFields(DataTypeDepthLevel + 1, FoundStruct.Fields, ArrayPostString + "].");
                  }
                  break;
                case DataTypeKind.FunctionBlock:
                  FunctionBlockDataType FoundFB =
                    CurrentDimensionLevel.BelongsTo.AttachedToLink.DataTypes.GetByID(
                      CurrentDimensionLevel.BelongsTo.AttachedType.ID) as FunctionBlockDataType;
                  if (FoundFB != null)
                  {
                    RecursivePrintFields(DataTypeDepthLevel + 1, FoundFB.InputFields, ArrayPostString + "].");
                    RecursivePrintFields(DataTypeDepthLevel + 1, FoundFB.InOutFields, ArrayPostString + "].");
                    RecursivePrintFields(DataTypeDepthLevel + 1, FoundFB.OutputFields, ArrayPostString + "].");
                  }
                  break;
                case DataTypeKind.Array:
                  ArrayDataType FoundArray =
                    CurrentDimensionLevel.BelongsTo.AttachedToLink.DataTypes.GetByID(
                      CurrentDimensionLevel.BelongsTo.AttachedType.ID) as ArrayDataType;
                  if (FoundArray != null)
                  {
                    CalculateFlatIndexOfArray(
                      FoundArray.Dimensions[0],
                      FoundArray.Dimensions.Count,
                      ArrayPostString + "][",
                      DataTypeDepthLevel);
                  }
                  break;
                default:
                  AddSubElement(ArrayPostString + "]", CurrentDimensionLevel.UserVisibleTypeName);
                  break;
              }
            }
          }
        }

        void AddElement(string ItemName, string WithUserType)
        {
          string TreeText = _DepthLevelString + " " + ItemName + ": " + WithUserType;
          _FlatList.Add(TreeText);
        }

        void IncrementPreStringLevel()
        {
          _DepthLevel++;
          _DepthLevelString = "";
          // The prefix is rebuilt from scratch each time: depth 3 gives "|     |     |---", that
          // is, one "|     " per level above the current one and then "|---".
          for (int i = 0; i < _DepthLevel - 1; i++)
          {
            _DepthLevelString += "|     ";
          }
          _DepthLevelString += "|---";
        }

        void DecrementPreStringLevel()
        {
          _DepthLevel--;
          _DepthLevelString = "";
          // When the depth drops to 0, the loop does not run and the prefix is still "|---".
          for (int i = 0; i < _DepthLevel - 1; i++)
          {
            _DepthLevelString += "|     ";
          }
          _DepthLevelString += "|---";
        }

        void AddSubElement(string text, string value)
        {
          // Array elements put " : " between the name and the type, whereas AddElement uses ": ".
          string TreeText = _DepthLevelString + " " + text + " : " + value;
          _FlatList.Add(TreeText);
        }

        void WhenDataTypeToFlatOnItemModified(JaldeMex.SymbolSharing.IItemCommonProperties TheItem)
        {
          // Any change to the watched data type rebuilds the whole list; this runs only while a
          // list and a data type are both set.
          TryPopulate();
        }
      }
}
