/*
 * Stores the user's favorite types as a settings part saved under the key "FavoriteTypes", using
 * two string lists with ordinal, case-sensitive comparison. Graphic objects are stored by
 * SubTypeName, and VGE shapes by their full type string in the same GraphicObjects list. Script
 * blocks are stored by SubTypeName in ScriptBlocks. Add and Remove switch on the type key's
 * ObjectType and raise a change for the list they touch. Any other object type throws
 * NotSupportedException there, while HasFavorite simply answers false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Bellero.Core.ApplicationServices;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    [DataContract(Namespace = SettingsPartBase.DataContractNamespace)]
    public sealed class FavoriteTypeSetting : SettingsPartBase
    {
        public static readonly string Key = "FavoriteTypes";

        /// <summary>
        /// Only a getter is exposed, so callers change the contents of the list but never replace
        /// it.
        /// </summary>
        [DataMember]
        public IList<string> GraphicObjects { get; } = new UniqueList<string>(StringComparer.Ordinal);

        [DataMember]
        public IList<string> ScriptBlocks { get; } = new UniqueList<string>(StringComparer.Ordinal);

        public void Add(TypeKey typeKey)
        {
            AddCore(typeKey);
        }

        public bool HasFavorite(TypeKey typeKey)
        {
            switch (typeKey.ObjectType)
            {
                case ObjectType.GraphicObject:
                    // Either stored form counts for a graphic object, which matches RemoveCore
                    // deleting both forms.
                    return GraphicObjects.Contains(typeKey.SubTypeName)
                        || GraphicObjects.Contains(typeKey.ToTypeString());
                case ObjectType.VgeShape:
                    return GraphicObjects.Contains(typeKey.ToTypeString());
                case ObjectType.Block:
                    return ScriptBlocks.Contains(typeKey.SubTypeName);
                default:
                    return false;
            }
        }

        private void AddCore(TypeKey typeKey)
        {
            switch (typeKey.ObjectType)
            {
                case ObjectType.GraphicObject:
                    // Adding a graphic object stores only the SubTypeName form.
                    GraphicObjects.Add(typeKey.SubTypeName);
                    OnPropertyChanged(nameof(GraphicObjects));
                    return;
                case ObjectType.VgeShape:
                    GraphicObjects.Add(typeKey.ToTypeString());
                    OnPropertyChanged(nameof(GraphicObjects));
                    return;
                case ObjectType.Block:
                    ScriptBlocks.Add(typeKey.SubTypeName);
                    OnPropertyChanged(nameof(ScriptBlocks));
                    return;
                default:
                    // Adding an unsupported type throws instead of being ignored, so callers
                    // should check the type first.
                    throw new NotSupportedException("Favorite is not supported for the type.");
            }
        }

        public void Remove(TypeKey typeKey)
        {
            RemoveCore(typeKey);
        }

        private void RemoveCore(TypeKey typeKey)
        {
            switch (typeKey.ObjectType)
            {
                case ObjectType.GraphicObject:
                    // Both the SubTypeName form and the full type-string form are removed, so no
                    // Graphic entry for the type stays in the list.
                    GraphicObjects.Remove(typeKey.SubTypeName);
                    GraphicObjects.Remove(typeKey.ToTypeString());
                    OnPropertyChanged(nameof(GraphicObjects));
                    return;
                case ObjectType.VgeShape:
                    GraphicObjects.Remove(typeKey.ToTypeString());
                    OnPropertyChanged(nameof(GraphicObjects));
                    return;
                case ObjectType.Block:
                    ScriptBlocks.Remove(typeKey.SubTypeName);
                    OnPropertyChanged(nameof(ScriptBlocks));
                    return;
                default:
                    throw new NotSupportedException("Favorite is not supported for the type.");
            }
        }
    }
}
