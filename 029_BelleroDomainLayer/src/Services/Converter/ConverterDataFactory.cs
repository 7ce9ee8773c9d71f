/*
 * Builds and rebuilds converter models (unit, scale, range, and expression for any other type
 * name) on top of type-specific default properties from the property factory. When loading from a
 * saved dictionary, it reads the saved property list for its from/to type numbers and chooses
 * defaults. It turns those defaults into save dictionaries and merges the saved entries into them,
 * so properties absent from the saved data come back from the defaults. The merged list replaces
 * data["Properties"] in the caller's dictionary before the model is filled. Every model it creates
 * is handed this factory plus the three dependencies held in static fields.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Bellero.DomainLayer;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.Converter;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Converter;
using DomainLayerInterfaceServicesConverter = Bellero.DomainLayer.Interface.Services.Converter;

using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Bellero.ScriptServices.Interfaces;

namespace Bellero.DomainLayer.Services.Converter
{


    [Serializable()]
    internal class ConverterDataFactory : DomainLayerInterfaceServicesConverter.IConverterDataFactory
    {

        /// <summary>
        /// Static, so all instances share these and each new construction replaces the dependencies
        /// every factory instance uses; being static they are also not part of the serialized state
        /// of a [Serializable] instance.
        /// </summary>
        static IEventPublisher                       eventPublisher     = null;
        static DomainLayerInterfaceServicesConverter.IConverterPropertyFactory   propertyFactory    = null;
        static IScriptAccessService                  scriptService      = null;

        public ConverterDataFactory( DomainLayerInterfaceServicesConverter.IConverterPropertyFactory  _propertyFactory
                                   , IScriptAccessService                               script
                                   , IEventPublisher                                    publisher
        )        {
            propertyFactory   = _propertyFactory;
            scriptService         = script;
            eventPublisher        = publisher;
        }


        #region Factory Calls

        /// <summary>
        /// Gives the new model defaults for the target's type, then lays over them the properties
        /// the factory extracts from target. No from/to types are passed, so a range target gets
        /// range defaults built with null types.
        /// </summary>
        public IConverterData CloneConverter( IConverterData  target )
        {
            ConverterData model = new ConverterData( this, propertyFactory, scriptService, eventPublisher );

            SetDefaultsBasedOnType( model, target.Type );

            model.SetProperties( propertyFactory.GetProperties( target ));

            return model;
        }


        /// <summary>
        /// Create a new ConverterData object from the input data
        /// </summary>
        public IConverterData CreateConverterModelFromData( IDictionary<string,object> data
                                                          , bool isNew = false )
        {
            ConverterData model = new ConverterData( this, propertyFactory, scriptService, eventPublisher );

            // A missing "Type" key throws; a non-string value becomes null, matches no known type
            // and so falls through to expression defaults.
            String converterType = data["Type"] as String;

            // Item1 is the from type and Item2 the to type; either stays null when its property is
            // absent, and only the range defaults use them.
            Tuple<Nullable<int>, Nullable<int>> typePair = GetTypePairFromData( data );

            SetDefaultsBasedOnType( model, converterType, typePair.Item1, typePair.Item2 );

            // Must follow SetDefaultsBasedOnType because it reads model.Properties.Defaults;
            // overwriting the caller's entry lets the following SetProperties see every default
            // property, including ones the saved data lacks.
            data["Properties"] = GetAllPropertiesData( model, data );   // insert omitted properties from default properties

            model.SetProperties( data, isNew );

            // Second pass: the factory turns the same merged data into typed properties picked by
            // model.Type as it stands after the first SetProperties; anything other than unit,
            // scale or range is treated as expression.
            model.SetProperties( ( model.Type == ConverterTypes.Unit.ToString())           ? propertyFactory.GetUnitConverterProperties( data )
                               : ( model.Type == ConverterTypes.Scale.ToString())          ? propertyFactory.GetScaleConverterProperties( data )
                               : ( model.Type == ConverterTypes.Range.ToString() )         ? propertyFactory.GetRangeConverterProperties( data )
                                                                                           : propertyFactory.GetExpressionConverterProperties( data )
                               );

            return model;
        }

        /// <summary>
        /// Creates a model with the given id and type name and installs expression defaults; the
        /// type string is stored as given, not checked against the defaults chosen.
        /// </summary>
        public IConverterData CreateExpressionConverter( int    id
                                                       , String type
        )
        {
            ConverterData model = new ConverterData( this, propertyFactory, scriptService, eventPublisher );

            model.Id   = id;
            model.Type = type;

            model.SetDefaults( propertyFactory.GetDefaultExpressionConverterProperties());

            return model;
        }

        public IConverterData CreateRangeConverter( int    id
                                                  , String type
        )
        {
            ConverterData model = new ConverterData( this
                                                   , propertyFactory
                                                   , scriptService
                                                   , eventPublisher
                                                   );

            model.Id   = id;
            model.Type = type;

            // The parameterless overload, unlike the (fromType, toType) one used when loading
            // saved data.
            IList<IProperty> defaultProperties = propertyFactory.GetDefaultRangeConverterProperties();
            model.SetDefaults( defaultProperties );

            var properties = model.Properties;
            if ( properties == null ) { return model; }

            properties.GetProperty( ConverterPropertyNames.Range );

            return model;
        }


        /// <summary>
        /// Same pattern as the expression creator, with scale defaults.
        /// </summary>
        public IConverterData CreateScaleConverter( int    id
                                                  , String type
        )
        {
            ConverterData model = new ConverterData( this, propertyFactory, scriptService, eventPublisher );

            model.Id   = id;
            model.Type = type;

            model.SetDefaults( propertyFactory.GetDefaultScaleConverterProperties());

            return model;
        }

        /// <summary>
        /// Same pattern again, with unit defaults.
        /// </summary>
        public IConverterData CreateUnitConverter( int    id
                                                 , String type
        )
        {
            ConverterData model = new ConverterData( this, propertyFactory, scriptService, eventPublisher );

            model.Id   = id;
            model.Type = type;

            model.SetDefaults( propertyFactory.GetDefaultUnitConverterProperties());

            return model;
        }

        #endregion

        /// <summary>
        /// Resets an existing converter to the defaults for its current type. Properties are
        /// cleared for any converter, but defaults are reinstalled only when the object is a
        /// ConverterData, whose property getter is first pointed back at the model itself.
        /// </summary>
        public void SetConverter( IConverterData converter )
        {
            if ( converter.Type == ConverterTypes.Unit.ToString())
            {
                converter.Properties.Clear();

                ConverterData dataModel = converter as ConverterData;
                if ( dataModel != null )
                {
                    dataModel.Properties.GetPropertyObject = () => dataModel;
                    dataModel.SetDefaults( propertyFactory.GetDefaultUnitConverterProperties());
                }
            }
            else
            if ( converter.Type == ConverterTypes.Scale.ToString())
            {
                converter.Properties.Clear();

                ConverterData dataModel = converter as ConverterData;
                if ( dataModel != null )
                {
                    dataModel.Properties.GetPropertyObject = () => dataModel;
                    dataModel.SetDefaults( propertyFactory.GetDefaultScaleConverterProperties());
                }
            }
            else
            if ( converter.Type == ConverterTypes.Expression.ToString())
            {
                converter.Properties.Clear();

                ConverterData dataModel = converter as ConverterData;
                if ( dataModel != null )
                {
                    dataModel.Properties.GetPropertyObject = () => dataModel;
                    dataModel.SetDefaults( propertyFactory.GetDefaultExpressionConverterProperties());
                }
            }
            else
            {
                converter.Properties.Clear();

                var dataModel = converter as ConverterData;
                if ( dataModel != null )
                {
                    dataModel.Properties.GetPropertyObject = () =>dataModel;
                    // Any type not matched above, Range included, gets range defaults built with
                    // no from/to types.
                    dataModel.SetDefaults( propertyFactory.GetDefaultRangeConverterProperties( null, null ));
                }
            }
        }

        /// <summary>
        /// Runs the same default-and-merge steps as CreateConverterModelFromData on an existing
        /// converter after clearing it. The raw dictionary is never passed to SetProperties here,
        /// so the typed branch below uses the converter's existing Type, while the defaults follow
        /// data["Type"].
        /// </summary>
        public IConverterData SetConverterProperties( IConverterData          converter
                                                    , IDictionary<string,object> data
        )
        {
            converter.Properties.Clear();

            String converterType    = data["Type"] as String;
            var    typePair         = GetTypePairFromData( data );

            SetDefaultsBasedOnType( converter as ConverterData, converterType, typePair.Item1, typePair.Item2 );
            data["Properties"]      = GetAllPropertiesData( converter, data );   // insert omitted properties from default properties

            converter.SetProperties( ( converter.Type == ConverterTypes.Unit.ToString() )       ? propertyFactory.GetUnitConverterProperties( data )
                                   : ( converter.Type == ConverterTypes.Scale.ToString() )      ? propertyFactory.GetScaleConverterProperties( data )
                                   : ( converter.Type == ConverterTypes.Range.ToString() )      ? propertyFactory.GetRangeConverterProperties( data )
                                                                                                : propertyFactory.GetExpressionConverterProperties( data ) );

            return converter;
        }

        #region Utilities

        /// <summary>
        /// Builds the full saved-form list: every default property's save dictionary first, then
        /// the saved entries merged in by name. Without a "Properties" key the result is just the
        /// defaults.
        /// </summary>
        IList<Object> GetAllPropertiesData( IConverterData model, IDictionary<string,object> data )
        {
            List<Object> ret = new List<Object>();
                                        // first insert all default values
            model.Properties.Defaults.ForEach( p => ret.Add( p.GetSaveDictionary()));

            if ( data.ContainsKey( "Properties" ))  // ... now merge in changed values ...
            {
                MergeData( ret, data["Properties"] as IList<Object> );
            }

            return ret;
        }


        /// <summary>
        /// Scans saved property dictionaries for the first FromType and ToType entries. For
        /// example, [{Name:FromType, Value:"3"}, {Name:ToType, Value:5}] gives (3, 5), because
        /// Value goes through ToString before parsing.
        /// </summary>
        Tuple<Nullable<int>, Nullable<int>> GetTypePairFromData( IDictionary<string,Object> data )
        {
            Nullable<int> fromType = null;
            Nullable<int> toType   = null;

            Object content;
            if (data.TryGetValue("Properties", out content))
            {
                var properties = content as IList<Object>;

                foreach (var property in properties.OfType<IDictionary<string, Object>>())
                {
                    Object pName;
                    if (property.TryGetValue("Name", out pName))
                    {
                        // Find the fromType property; extract the typeOfData value in the Value set; ensure a number
                        if (!fromType.HasValue && pName.Equals(ConverterPropertyNames.FromType))
                        {
                            // Invariant culture keeps parsing independent of the machine's locale;
                            // a non-integer value throws FormatException.
                            fromType = Int32.Parse(property["Value"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        // Find the toType property; extract the typeOfData value in the Value set; ensure a number
                        else if (!toType.HasValue && pName.Equals(ConverterPropertyNames.ToType))
                        {
                            toType = Int32.Parse(property["Value"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                        }

                        // Stops once both are found, so later duplicates are ignored.
                        if (fromType.HasValue && toType.HasValue) { break; }
                    }
                }
            }

           return  new Tuple<Nullable<int>, Nullable<int>>( fromType, toType );
        }


        /// <summary>
        /// Merely add new elements to the list ...
        /// ... this is done when the underlying type has insisted that we include new elements
        /// ... as a result of some shift in the underlying schema
        /// </summary>
        void MergeChildElements( IList<Object> destinationList, IList<Object> sourceList )
        {
            // Adds to destinationList every source entry whose Name is not already present, at the
            // index that entry has in sourceList; existing entries are left untouched.
            if (( destinationList == null ) || (sourceList == null))
            {
                return;
            }

            foreach (var srcProperty in sourceList)
            {
                if ( srcProperty is IDictionary<string, Object> srcData)
                {
                    var name = srcData["Name"].ToString();
                    var dstProperty = destinationList.OfType<IDictionary<string, Object>>().FirstOrDefault( x => { String n; return x.TryGetValue("Name", out n) && n == name;});
                    if ( dstProperty == null)
                    {
                        destinationList.Insert( sourceList.IndexOf( srcProperty ),  srcData );
                    }
                }
            }
        }


        /// <summary>
        /// Merges saved entries (src) into default entries (dst) by Name. An unknown name is
        /// inserted at its src index; a known one has its value replaced, or recursed into when the
        /// default value is itself a list. The key names come from Common.ValueKeyName.
        /// </summary>
        void MergeData( IList<Object> dst, IList<Object> src )
        {
            if ((dst == null) || (src == null))
            {
                return;
            }

            foreach (var srcProperty in src)
            {
                if (srcProperty is IDictionary<string, Object> srcData)
                {
                    var    name = srcData["Name"].ToString();
                    var    typeName = srcData["Type"].ToString();
                    String dummy;
                    var    dstProperty = dst.OfType<IDictionary<string, Object>>().FirstOrDefault(x => x.TryGetValue("Name", out dummy) && dummy == name);

                    if ( dstProperty == null )
                    {
                        dst.Insert( src.IndexOf( srcData ), srcData );
                    }
                    else
                    {
                        String typeKey;
                        var    valueKey = Common.ValueKeyName( srcData, dstProperty, out typeKey );

                        if (( typeName == "StructList" ) || ( typeName == "List" ))
                        {
                            var dstData = dstProperty[typeKey]      as IList<Object>;
                            var srcList = srcData     [valueKey]    as IList<Object>;

                            // A range list keeps its final element separate: all but the last
                            // items are merged first, then last with last, so the final default
                            // stays paired with the final saved item. With 3 defaults and 5 saved
                            // items, dst[0..1] grows to match src[0..3], then the new last dst
                            // item merges with src[4]; the counts are read again at the second
                            // call.
                            if (name.Equals("Range"))
                            {
                                MergeListData(dstData, srcList, 0, dstData.Count - 2, 0, srcList.Count - 2);
                                MergeListData(dstData, srcList, dstData.Count - 1, dstData.Count - 1, srcList.Count - 1, srcList.Count - 1);
                            }
                            else
                            {
                                MergeListData(dstData, srcList, 0, dstData.Count - 1, 0, srcList.Count - 1);
                            }
                        }
                        else
                        {
                            // Scalar property: overwrite the default value with the saved one and
                            // carry over Hidden if saved.
                            var dstData = dstProperty[typeKey] as IList<Object>;
                            if (dstData != null)
                            {
                                MergeData(dstData, srcData[valueKey] as IList<Object>);
                            }
                            else
                            {
                                dstProperty[typeKey] = srcData[valueKey];
                                Boolean hidden;
                                if (srcData.TryGetValue("Hidden", out hidden)) { dstProperty["Hidden"] = hidden; }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Makes dst[dstStartIndex..dstEndIndex] the same length as
        /// src[srcStartIndex..srcEndIndex], then merges matching items by position, working from
        /// the end of both ranges.
        /// </summary>
        void MergeListData( IList<Object> dst, IList<Object> src, int dstStartIndex, int dstEndIndex, int srcStartIndex, int srcEndIndex )
        {
            if (( dst == null ) || ( src == null))
            {
                return;
            }

            // Shorten the destination list if it is longer than the source list; run down from the end of the list
            int adjustment = 0;
            // Trims from the end of the dst range. With dst 0..4 and src 0..2, index 4 then index
            // 3 are removed and adjustment ends at 2; later lookups subtract it.
            for (; dstEndIndex - dstStartIndex - adjustment > srcEndIndex - srcStartIndex; adjustment++)
            {
                dst.RemoveAt(dstEndIndex - adjustment);
            }

            // Lengthen the lists if the source list is longer than the destination list
            int currentIndex = 0;
            // Walks src backwards. With dst 0..1 and src 0..3, src[3] then src[2] are both
            // inserted at dst index 2, which keeps their order, and currentIndex becomes 2. src[1]
            // then maps to dst[1+2-0-2] = dst[1] and src[0] to dst[0], and each pair is merged.
            for (int index = srcEndIndex; srcStartIndex <= index; index--)
            {
                if (src[index] is IDictionary<string, Object> srcPropertyData)
                {
                    var srcValue = srcPropertyData["Value"] as IList<Object>;

                    // IF the backing list is longer than the list in the destination
                    if ( srcEndIndex - srcStartIndex  > dstEndIndex - dstStartIndex + currentIndex)
                    {
                        // The first dst item is cloned only as a template for the expected child
                        // entries. If the saved item's Value has fewer entries than the
                        // template's, the missing ones are added to the saved list before the
                        // saved item itself is inserted.
                        var newPropertyData = (dst[dstStartIndex] as IDictionary<string, Object>)?.DeepClone();

                        var newValue = newPropertyData?["Value"] as IList<Object>;
                        if (srcValue != null && newValue != null)
                        {
                            // Peek at saved data: merge in any new elements existing in the default data but not in the saved data; do check for completeness
                            if (srcValue.Count < newValue.Count)  { MergeChildElements( srcValue, newValue );}
                        }

                        dst.Insert( dstEndIndex + 1, srcPropertyData );
                        currentIndex++;
                    }
                    else    // ... else ... the original list is longer or equal to the list on disk
                    {
                        // Maps src index to its dst position. The offset counts from dstEndIndex,
                        // adds the inserted items and subtracts the trimmed ones, and steps back
                        // by the distance from srcEndIndex.
                        var dstPropertyData = dst[dstEndIndex + currentIndex - adjustment - (srcEndIndex - index)] as IDictionary<string, Object>;

                        if ( dstPropertyData != null )
                        {
                            var dstValues = dstPropertyData["Value"] as IList<Object>;
                            MergeData( dstValues, srcValue );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Installs the default property set for the type name. fromType and toType matter only for
        /// Range; unrecognised or null names get expression defaults.
        /// </summary>
        void SetDefaultsBasedOnType( ConverterData converter, String converterType, Nullable<int> fromType = null, Nullable<int> toType = null )
        {
            converter.SetDefaults(  ( converterType == ConverterTypes.Unit.ToString() )   ? propertyFactory.GetDefaultUnitConverterProperties()
                                  : ( converterType == ConverterTypes.Scale.ToString() )  ? propertyFactory.GetDefaultScaleConverterProperties()
                                  : ( converterType == ConverterTypes.Range.ToString() )  ? propertyFactory.GetDefaultRangeConverterProperties( fromType, toType )
                                                                                         : propertyFactory.GetDefaultExpressionConverterProperties()
                                  );


        }

        #endregion
    }
}
