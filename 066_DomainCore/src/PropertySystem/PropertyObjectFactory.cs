/*
 * Creates and copies project objects. CreatePropertyObject chooses a constructor by kind from
 * Creators. For a graphic object it tries GraphicObjectCreators by sub type first. It then gives
 * the object a new id and the sub type, and for a few kinds copies the sub type into the kind's
 * own variant property. CreateCopy copies an object deeply by reflection: it clones member-wise,
 * replaces reference properties with copies, and points the objects below at their copied parent.
 * It then gives every copied object a new id unless told to keep them. CreateScriptObject fills a
 * new script block from a definition found through the service provider passed to the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Domain.Core.AccessoryManagement;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.ConverterManagement;
using Domain.Core.DataLoggingManagement;
using Domain.Core.LanguageManagement;
using Domain.Core.RecipeManagement;
using Domain.Core.ScreenDesign;
using Domain.Core.SystemArchitecture;
using Domain.Core.UserManagement;
using Domain.Core.VariableManagement;

namespace Domain.Core.PropertySystem
{
    /// <summary>
    /// Creates the project objects the editors add: the class of each kind (and, for a graphic object, of its tool where the tool
    /// has a class of its own), with a new id and the kind's variant taken from the sub type.
    /// </summary>
    public sealed class PropertyObjectFactory : IPropertyObjectFactory
    {
        /// <summary>
        /// A kind missing from this table cannot be created: CreatePropertyObject throws for it.
        /// Structure and ArrayType both build a VariableType, and ArrayType's is marked IsUdtArray.
        /// Only the LocalVariable entry sets Type itself.
        /// </summary>
        private static readonly Dictionary<ObjectType, Func<PropertyObject>> Creators = new Dictionary<ObjectType, Func<PropertyObject>>
        {
            [ObjectType.Accessory] = () => new Accessory(),
            [ObjectType.AlarmGroup] = () => new AlarmGroup(),
            [ObjectType.AlarmObject] = () => new AlarmObject(),
            [ObjectType.Converter] = () => new Converter(),
            [ObjectType.Driver] = () => new Driver(),
            [ObjectType.Equipment] = () => new Equipment(),
            [ObjectType.Ingredient] = () => new Ingredient(),
            [ObjectType.LanguageTable] = () => new LanguageTable(),
            [ObjectType.LanguageText] = () => new LanguageText(),
            [ObjectType.LocalVariable] = () => new LocalVariable { Type = ObjectType.LocalVariable },
            [ObjectType.LoggingGroup] = () => new LoggingGroup(),
            [ObjectType.LoggingRecord] = () => new LoggingRecord(),
            [ObjectType.Recipe] = () => new Recipe(),
            [ObjectType.RecipeControl] = () => new RecipeControl(),
            [ObjectType.RecipeFamily] = () => new RecipeFamily(),
            [ObjectType.RecipeGroup] = () => new RecipeGroup(),
            [ObjectType.ScanRate] = () => new ScanRate(),
            [ObjectType.Target] = () => new Target(),
            [ObjectType.User] = () => new User(),
            [ObjectType.UserGroup] = () => new UserGroup(),
            [ObjectType.Variable] = () => new Variable(),
            [ObjectType.VariableFolder] = () => new VariableFolder(),
            [ObjectType.VariableType] = () => new VariableType(),
            [ObjectType.Structure] = () => new VariableType(),
            [ObjectType.ArrayType] = () => new VariableType { IsUdtArray = true },
            [ObjectType.GraphicObject] = () => new GraphicObject(),
            [ObjectType.Screen] = () => new Screen(),
            [ObjectType.MasterScreen] = () => new MasterScreen(),
            [ObjectType.Content] = () => new Content(),
        };

        /// <summary>The graphic-object tools that have a class of their own.</summary>
        private static readonly Dictionary<string, Func<GraphicObject>> GraphicObjectCreators = new Dictionary<string, Func<GraphicObject>>(StringComparer.Ordinal)
        {
            [nameof(AlarmSummary)] = () => new AlarmSummary(),
            [nameof(ContentDisplay)] = () => new ContentDisplay(),
        };

        /// <summary>
        /// MemberwiseClone is protected on object, so it is reached by reflection to clone any
        /// source. The clone's reference fields still point at the source's values until
        /// CopyMembers replaces them.
        /// </summary>
        private static readonly MethodInfo MemberwiseCloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public PropertyObject CreatePropertyObject(ObjectType objectType, string subType = null, object parameter = null, object context = null)
        {
            if (!Creators.TryGetValue(objectType, out var create))
            {
                throw new NotSupportedException($"No project object of kind {objectType} can be created.");
            }

            // The tool table is used only for a graphic object whose sub type matches a key
            // exactly (ordinal). For example, the sub type "AlarmSummary" gives an AlarmSummary,
            // while any other sub type, or none, gives a plain GraphicObject.
            var propertyObject = objectType == ObjectType.GraphicObject && subType != null && GraphicObjectCreators.TryGetValue(subType, out var createGraphicObject)
                ? createGraphicObject()
                : create();
            propertyObject.UniqueId = Guid.NewGuid();
            propertyObject.SubType = subType;

            // The first matching case wins. A converter takes the sub type even when it is null.
            // An accessory takes it only when it is set, and Enum.Parse throws when the text is
            // not an AccessoryType name.
            switch (propertyObject)
            {
                case Converter converter:
                    converter.ConverterType = subType;
                    break;
                case Accessory accessory when subType != null:
                    accessory.AccessoryType = (AccessoryType)Enum.Parse(typeof(AccessoryType), subType);
                    break;
                case DriverEquipmentBase driverEquipment:
                    driverEquipment.InternalName = subType;
                    break;
            }

            return propertyObject;
        }

        public PropertyObject CreateCopy(PropertyObject source, CopyOptions options = null)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The top copy gets the source's parent as its Parent, but it is not added to that
            // parent's Children.
            var copy = Copy(source, source.Parent);
            // With no options, or KeepUniqueIds false, the copy and every object below it (as
            // EnumerateSelfAndAllChildren walks them) get fresh ids, so they do not clash with the
            // source's ids in the store.
            if (options?.KeepUniqueIds != true)
            {
                foreach (var propertyObject in copy.EnumerateSelfAndAllChildren())
                {
                    propertyObject.UniqueId = Guid.NewGuid();
                }
            }

            return copy;
        }

        /// <summary>Copies the object, the values it holds by reference (its location, a binding, its lists) and the objects below it.</summary>
        private static PropertyObject Copy(PropertyObject source, PropertyObject parent)
        {
            // CopyMembers skips Parent, so the clone still holds the source's parent reference;
            // the next line replaces it.
            var copy = (PropertyObject)CopyMembers(source, parent);
            copy.Parent = parent;
            return copy;
        }

        /// <summary>A member-wise copy of <paramref name="source"/> whose reference values are copies too.</summary>
        private static object CopyMembers(object source, PropertyObject owner)
        {
            var copy = MemberwiseCloneMethod.Invoke(source, null);
            // A value that is not a PropertyObject (a location, say) passes on the nearest copied
            // object as owner. Objects found inside it then become children of that copy.
            var copyOwner = copy as PropertyObject ?? owner;
            foreach (var property in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.Name != nameof(PropertyObject.Parent)))
            {
                var value = property.GetValue(source);
                // Strings and value types were already carried over by the member-wise clone and
                // need no further copy.
                if (value == null || value is string || value.GetType().IsValueType)
                {
                    continue;
                }

                // Only properties that can be both read and written are replaced. A read-only
                // reference property keeps sharing the source's value.
                property.SetValue(copy, CopyValue(value, property.PropertyType, copyOwner));
            }

            return copy;
        }

        private static object CopyValue(object value, Type declaredType, PropertyObject owner)
        {
            switch (value)
            {
                case PropertyObject propertyObject:
                    return Copy(propertyObject, owner);
                // Only a generic list whose runtime type fits the declared type is rebuilt,
                // through its parameterless constructor. Strings and value items are added as they
                // are, and other items are copied by their runtime type.
                case IList list when value.GetType().IsGenericType && declaredType.IsAssignableFrom(value.GetType()):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(item == null || item is string || item.GetType().IsValueType ? item : CopyValue(item, item.GetType(), owner));
                    }

                    return listCopy;
                // Arrays, non-generic lists and other enumerables stay shared between the source
                // and the copy.
                case IEnumerable _:
                    return value;
                default:
                    return CopyMembers(value, owner);
            }
        }

        /// <summary>The block takes the properties of its definition (those the domain's script definitions give), each with its default value.</summary>
        public Scripting.ScriptBlock CreateScriptObject(Scripting.ScriptBlockType type, string scriptTypeName)
        {
            var block = new Scripting.ScriptBlock
            {
                UniqueId = Guid.NewGuid(),
                Type = ObjectType.Block,
                SubType = scriptTypeName,
                ScriptObjectType = type,
                ScriptTypeName = scriptTypeName
            };
            // When there is no definition store or no definition, the block is returned with no
            // properties. Only top-level definitions (no Parent) become properties, each taking
            // the definition's DefaultValue object as its value.
            var definition = _domainServiceProvider.GetService<Scripting.IScriptDefinitionStore>()?.GetScriptDefinition(type, scriptTypeName);
            foreach (var property in definition?.Properties.Values.Where(p => p.Parent == null) ?? Enumerable.Empty<PropertyDefinition>())
            {
                block.Properties.Add(new Scripting.ScriptBlockProperty { Name = property.PropertyName, Type = property.PropertyType, Value = property.DefaultValue });
            }

            return block;
        }

        /// <summary>
        /// Set once in the constructor, which rejects null.
        /// </summary>
        private readonly IDomainServiceProvider _domainServiceProvider;

        public PropertyObjectFactory(IDomainServiceProvider domainServiceProvider)
        {
            _domainServiceProvider = domainServiceProvider ?? throw new ArgumentNullException(nameof(domainServiceProvider));
        }
    }
}
