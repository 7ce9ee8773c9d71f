/*
 * Supplies property-inspector metadata for converters. For a Scale, Truncate, Range or Rounding
 * converter it returns a new dictionary of fifteen entries keyed by property name. Every entry
 * sits in category 1 and is marked as neither a binding source nor a binding target. Any other
 * type, including Custom, and a null object get null. GetPresentationProperties gives no entries
 * for any object.
 */
using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;


namespace Bellero.Modules.Converters.ViewModels
{
    public class ConverterPropertyInspectorMetadataFactory : IPropertyInspectorMetadataFactory
    {
        #region Public Methods

        //Creates the metadata for  properties 
        public Dictionary<string, PropertyInspectorMetadata> CreateCategorizationMetadata
            (Bellero.SharedInterfaces.Interfaces.IPropertyObject propertyObject)
        {
            #region Default Converter types
            // Types are compared as strings against the enum members' ToString names, so the match
            // is exact and case-sensitive. With a null propertyObject each comparison is null
            // against a string and fails, so the method falls through to null. For example, Type
            // "Range" matches the third test.
            if ((propertyObject?.Type == ConverterTypes.Scale.ToString()) ||
                (propertyObject?.Type == ConverterTypes.Truncate.ToString()) ||
                (propertyObject?.Type == ConverterTypes.Range.ToString()) ||
                (propertyObject?.Type == ConverterTypes.Rounding.ToString()))
            {
                    #region Create metadata for default converters

                    // The same fifteen entries are built for all four types, so a Scale converter
                    // also gets entries such as Rounding and Expression. A fresh dictionary is
                    // created on every call, so a caller can change it without affecting later
                    // results. Only Category, DecimalPlaces, RetainRange and UnitDisplay carry a
                    // description key. FromType and ToType are conditional determiners with
                    // ConditionChangeParticipantPath "Range", which ties Range to them. Range and
                    // Expression are the only entries with a named PresentationType,
                    // "RangeConvertor" and "ExpressionEditorBrowser"; the other entries leave it
                    // null.
                    return new Dictionary<string, PropertyInspectorMetadata>
                    {
                        
                        {"Category",new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                            PropertyResourceKey= "PI_CATEGORY",
                                            PropertyDescriptionKey = "PI_DES_CONVERTER_CATEGORY"
                                    } 
                        },
                       
                        {"FromUnit" , new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        PropertyResourceKey="PI_FROMUNIT"
                                    }
                        },
                        {"ToUnit" , new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        PropertyResourceKey="PI_TOUNIT"
                                    }
                        },
                        {"DecimalPlaces", new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        PropertyResourceKey="PI_DECIMALPLACES",
                                        PropertyDescriptionKey = "PI_DES_CONVERTER_DECIMALPLACES"
                                    }
                        },
                        {"RetainRange", new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        PropertyResourceKey="PI_RETAINRANGE",
                                        PropertyDescriptionKey= "PI_DES_CONVERTER_RETAINRANGE"
                                    }
                        },
                        {"UnitDisplay" , new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        PropertyResourceKey="PI_UNITDISPLAY",
                                        PropertyDescriptionKey= "PI_DES_CONVERTER_UNITDISPLAY"
                                    }
                        },
                        {"FromMax", new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        PropertyResourceKey="PI_FROMMAX"
                                    } 
                        },   
                        {"ToMax", new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        PropertyResourceKey="PI_TOMAX"
                                    } 
                        },   
                        {"FromMin", new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        PropertyResourceKey="PI_FROMMIN"
                                    } 
                        },   
                        {"ToMin", new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        PropertyResourceKey="PI_TOMIN"
                                    } 
                        },
                        {"Rounding", new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        PropertyResourceKey="PI_ROUNDING"
                                    } 
                        },
                        {"FromType" , new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        ConditionChangeParticipantPath = "Range",
                                        IsConditionalDeterminer = true,
                                        PropertyResourceKey="PI_FROMTYPE"
                                    } 
                        },
                        {"ToType" , new PropertyInspectorMetadata
                                    {
                                        PresentationType=null,
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        ConditionChangeParticipantPath = "Range",
                                        IsConditionalDeterminer = true,
                                        PropertyResourceKey="PI_TOTYPE"
                                    } 
                        },
                        {"Range", new PropertyInspectorMetadata
                                    {
                                        PresentationType="RangeConvertor",
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        PropertyResourceKey= "PI_RANGE"
                                         
                                    } 
                        },
                    {"Expression", new PropertyInspectorMetadata
                                    {
                                        PresentationType="ExpressionEditorBrowser",
                                        CategoryID=1,
                                        IsBindingSource=false,
                                        IsBindingTarget=false,
                                        PropertyResourceKey="PI_EXPRESSION"
                                    }
                        }
                    };
                    #endregion
            }

            #endregion Default Converter types

            // Reached for every type outside the four listed above and for a null object, so
            // callers must handle a null dictionary.
            return null;
        }

        /// <summary>
        /// Part of IPropertyInspectorMetadataFactory; it returns null whatever object is passed, so
        /// no converter supplies presentation properties this way.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> GetPresentationProperties(IPropertyObject propertyObject)
        {
            // The argument is not read.
            return null;

        }

        #endregion
    }
}
