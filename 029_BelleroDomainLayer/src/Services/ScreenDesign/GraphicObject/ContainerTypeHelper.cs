/*
 * Classifies a graphic type name into an ObjectType by checking, in order, the layout list, the
 * compound list, the clipart list and a fixed set of built-in names.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.ScreenDesign.GraphicObject
{
    /// <summary>
    /// Type of container
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "複合コンテナの追加のため(透析アプリ対応)")]
    public static class ContainerTypeHelper
    {
        /// <summary>
        /// Order decides ties: a name in both the layout and clipart lists resolves as Container or
        /// GroupObject. Only compoundObjectTypes may be null; the other two lists are used
        /// unchecked.
        /// </summary>
        public static ObjectType GetObjectType(string type, IEnumerable<string> layoutTypes, IEnumerable<string> compoundObjectTypes, IEnumerable<string> clipartTypes)
        {
            if (string.IsNullOrEmpty(type))
            {
                return ObjectType.None;
            }

            // "GroupObject" is a group only when it appears in layoutTypes; otherwise it falls
            // through to the later checks.
            if (layoutTypes.Contains(type))
            {
                // 画面オブジェクトまたはグループオブジェクト
                if (type == "GroupObject")
                {
                    return ObjectType.GroupObject;
                }
                else
                {
                    return ObjectType.Container;
                }
            }
            else if(compoundObjectTypes != null && compoundObjectTypes.Contains(type))
            {
                return ObjectType.Compound;
            }
            else if (clipartTypes.Contains(type))
            {
                return ObjectType.Clipart;
            }
            else
            {
                // Names not in any list and not listed here become PropertyObject; for example,
                // "Button" with empty lists gives PropertyObject.
                switch (type)
                {
                    case "ContentDisplay":
                        return ObjectType.Frame;
                    case "SlideContentDisplay":
                        return ObjectType.Slider;
                    case "Screen":
                        return ObjectType.Screen;
                    case "Content":
                        return ObjectType.Content;
                    case "MasterScreen":
                        return ObjectType.MasterScreen;
                    case "GlobalScripts":
                        return ObjectType.GlobalScript;
                    default:
                        return ObjectType.PropertyObject;
                }
            }
        }
    }
}
