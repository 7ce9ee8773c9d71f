/*
 * Settings of fields, each keyed by an ID and placed by an Order, together with a list that finds
 * settings by ID and checks that their orders form an unbroken sequence. FieldSettingList sorts
 * through FieldSettingComparer, and FieldSetting compares itself the same way. Both sort ascending
 * by Order alone and ignore ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace JaldeMex.SymbolSharing
{
        [DebuggerDisplay("{ID}:{Order}|{ExistingField.ID}")]
        public class FieldSetting : IComparable<FieldSetting>,IComparer
        {
            public string ID ;
            public uint Order ;
            public Field ExistingField ;
            public XmlNode FutureFieldInfo ;
            /// <summary>The field's comment as the source gives it; null when it has none.</summary>
            public string Comment ;
        
            #region IComparable<FieldSetting> Members

            public int CompareTo(FieldSetting other)
            {
                // Order is a uint, so the values are compared rather than subtracted, because a
                // subtraction could wrap around. The other setting must not be null.
                if (Order < other.Order)
                    return -1 ;
                else if (Order > other.Order )
                    return 1 ;
                else
                    return 0 ;
            }

            #endregion

            #region IComparer Members

            public int Compare(object x, object y)
            {
                if (((FieldSetting)x).Order< ((FieldSetting)y).Order)
                    return -1 ;
                else if (((FieldSetting)x).Order>((FieldSetting)y).Order)
                    return 1 ;
                else 
                    return 0 ;        
            }
            #endregion
        }
        public class FieldSettingList : ArrayList
        {
            /// <summary>
            /// A linear scan that returns the first setting with this ID, or null. Every element
            /// must be a FieldSetting, because the foreach casts each one.
            /// </summary>
            public FieldSetting Find(string WithID)
            {
                foreach(FieldSetting x in this)
                    if (x.ID==WithID)
                        return x ;
                return null ;
            }
            public bool AFieldExistWithID(string WithID)
            {
                foreach(FieldSetting x in this)
                        if (x.ID==WithID)
                            return true ;
                return false ;
            }
            public bool SortAndCheck()
            {
                Sort(new FieldSettingComparer()) ;
                uint ExpectIndex = 0 ;
                foreach(FieldSetting x in this)
                {
                    // After sorting, the orders must read 0, 1, 2 and so on with no gaps. Orders
                    // {2,0,1} pass, {0,2} fail at 2 where 1 is expected, {0,0} fail on the
                    // duplicate, and an empty list passes.
                    if (x.Order != ExpectIndex)
                        return false ;
                    ExpectIndex ++ ;
                }
                return true ;
            }
        }
 
        public class FieldSettingComparer : System.Collections.IComparer
        {
            #region IComparer Members

            public int Compare(object x, object y)
            {
                if (((FieldSetting)x).Order< ((FieldSetting)y).Order)
                    return -1 ;
                else if (((FieldSetting)x).Order>((FieldSetting)y).Order)
                    return 1 ;
                else 
                    return 0 ;        
            }
            #endregion
        }        
}
