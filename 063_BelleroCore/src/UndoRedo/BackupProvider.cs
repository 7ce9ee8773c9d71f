using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Domain.Core.PropertySystem;
using System.Reflection;
using Domain.Core.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Bellero.Core.UndoRedo
{
    /// <summary>
    /// A snapshot of the objects a backup names, written to a file of its own folder so that later changes of the objects
    /// do not reach it; an undo reads the objects back from it.
    /// </summary>
    public class BackupProvider
    {
        private readonly PropertyObjectBackupData _backupData;
        private readonly JsonSerializerSettings _settings;

        public BackupProvider(BackupData backupData)
        {
            BackupData = backupData is PropertyObjectBackupData || backupData is CustomBackupData
                ? backupData
                : throw new ArgumentException("The backup of property objects needs their backup data.", nameof(backupData));
            _backupData = backupData as PropertyObjectBackupData;
            _settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ContractResolver = new TransformingContractResolver(_backupData?.PropertyTransformer),
            };
            BackupFolderPath = Path.Combine(Path.GetTempPath(), "Bellero", "Backup", Guid.NewGuid().ToString("N"));
        }

        /// <summary>The folder that holds this snapshot.</summary>
        public string BackupFolderPath { get; }

        private string BackupFilePath => Path.Combine(BackupFolderPath, "objects.json");

        /// <summary>Reads the objects from their service and writes them, replacing an earlier snapshot.</summary>
        public async Task CreateBackup(CancellationToken cancellationToken = default)
        {
            if (BackupData is CustomBackupData customBackupData)
            {
                // A backup of its own kind writes its objects into the folder itself.
                await customBackupData.TakeBackUpAsync(BackupFolderPath, cancellationToken).ConfigureAwait(false);
                return;
            }

            var objects = await _backupData.GetPropertyObjectsAsync(cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(false);
            Directory.CreateDirectory(BackupFolderPath);
            File.WriteAllText(BackupFilePath, JsonConvert.SerializeObject(objects, typeof(List<PropertyObject>), _settings));
        }

        /// <summary>New copies of the objects of the snapshot; none when no snapshot was taken.</summary>
        public async IAsyncEnumerable<T> DeserializePropertyObjectsAsync<T>([EnumeratorCancellation] CancellationToken cancellationToken = default)
            where T : PropertyObject
        {
            if (!File.Exists(BackupFilePath))
            {
                yield break;
            }

            var objects = JsonConvert.DeserializeObject<List<PropertyObject>>(File.ReadAllText(BackupFilePath), _settings);
            foreach (var item in objects.OfType<T>())
            {
                cancellationToken.ThrowIfCancellationRequested();
                yield return item;
            }

            await Task.CompletedTask.ConfigureAwait(false);
        }

        /// <summary>Writes the properties of property objects as the backup's transformer says.</summary>
        private sealed class TransformingContractResolver : TypedObjectValueContractResolver
        {
            private readonly IPropertyValueTransformer _transformer;

            public TransformingContractResolver(IPropertyValueTransformer transformer)
            {
                _transformer = transformer;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (_transformer == null || !typeof(PropertyObject).IsAssignableFrom(property.DeclaringType))
                {
                    return property;
                }

                var valueProvider = property.ValueProvider;
                var propertyName = property.PropertyName;
                var propertyType = property.PropertyType.Name;
                property.ShouldSerialize = target =>
                    _transformer.Transform((PropertyObject)target, propertyName, propertyType, valueProvider.GetValue(target))?.IsIgnored != true;
                property.ValueProvider = new TransformingValueProvider(valueProvider, _transformer, propertyName, propertyType);
                return property;
            }
        }

        private sealed class TransformingValueProvider : IValueProvider
        {
            private readonly IValueProvider _inner;
            private readonly IPropertyValueTransformer _transformer;
            private readonly string _propertyName;
            private readonly string _propertyType;

            public TransformingValueProvider(IValueProvider inner, IPropertyValueTransformer transformer, string propertyName, string propertyType)
            {
                _inner = inner;
                _transformer = transformer;
                _propertyName = propertyName;
                _propertyType = propertyType;
            }

            public void SetValue(object target, object value) => _inner.SetValue(target, value);

            /// <summary>A replaced value is written as plain JSON, without type names, so that it reads back into the property.</summary>
            public object GetValue(object target)
            {
                var value = _inner.GetValue(target);
                var result = _transformer.Transform((PropertyObject)target, _propertyName, _propertyType, value);
                return result == null || result.IsIgnored ? value : (result.Value == null ? null : JToken.FromObject(result.Value));
            }
        }

        /// <summary>What the backup names (the objects of the snapshot).</summary>
        public BackupData BackupData { get; }

        /// <summary>Deletes the snapshot.</summary>
        public void CleanUp()
        {
            if (Directory.Exists(BackupFolderPath))
            {
                Directory.Delete(BackupFolderPath, true);
            }
        }
    }
}
