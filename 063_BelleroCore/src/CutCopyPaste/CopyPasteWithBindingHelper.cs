using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.VariableManagement;

namespace Bellero.Core.CutCopyPaste
{
    /// <summary>Copied objects together with the variables, local variables and folders their bindings name.</summary>
    public class ManifoldBackupData : BackupData, IManifoldBackupData
    {
        public ManifoldBackupData(BackupData backupData, IList<BackupData> backupDataList)
        {
            BackupData = backupData ?? throw new ArgumentNullException(nameof(backupData));
            BackupDataList = backupDataList ?? new List<BackupData>();
        }

        /// <summary>The copied objects themselves.</summary>
        public BackupData BackupData { get; }

        /// <summary>The objects the copied ones are bound to, one backup per kind.</summary>
        public IList<BackupData> BackupDataList { get; }
    }

    /// <summary>The copied variables a paste with bindings creates (those the project does not hold by name).</summary>
    public class VariableCopyPasteInfo
    {
        /// <summary>The variables at the root.</summary>
        public List<Variable> Variables { get; } = new List<Variable>();

        /// <summary>The variables in a folder; they go into the folder once it is mapped.</summary>
        public List<Variable> VariablesWithFolder { get; } = new List<Variable>();

        public IEnumerable<string> Names => Variables.Select(v => v.Name);
    }

    /// <summary>The copied local variables a paste with bindings creates.</summary>
    public class LocalVariableCopyPasteInfo
    {
        public List<LocalVariable> LocalVariables { get; } = new List<LocalVariable>();

        public IEnumerable<string> Names => LocalVariables.Select(v => v.Name);
    }

    /// <summary>The copied variable folders: those to create, and those the project already holds by name.</summary>
    public class FolderCopyPasteInfo
    {
        public List<VariableFolder> NewFoldersToCreate { get; } = new List<VariableFolder>();

        /// <summary>The copied folder's id with the id of the project's folder of the same name.</summary>
        public Dictionary<Guid, Guid> ExistingFolderMapping { get; } = new Dictionary<Guid, Guid>();

        /// <summary>The copied folder's name with the name it is created under.</summary>
        public Dictionary<string, string> RenamedFolderNames { get; } = new Dictionary<string, string>();
    }

    /// <summary>The folder variables a paste creates once their folders are mapped.</summary>
    public class FolderPostMappingInfo
    {
        public List<Variable> FolderVariables { get; } = new List<Variable>();

        public IEnumerable<string> VariablesNamesToAdd => FolderVariables.Select(v => v.Name);
    }

    /// <summary>
    /// Copies objects with the variables their bindings name, and creates on paste those of them the project lacks.
    /// </summary>
    public static class CopyPasteWithBindingHelper
    {
        /// <summary>
        /// The backups of the variables and local variables the bindings name (but the copied objects themselves), and of the folders
        /// of those variables.
        /// </summary>
        public static async Task<List<BackupData>> CreateManifoldBackupData(PropertyObjectBackupData backupData, IList<BindingValue> localBindings,
            IList<BindingValue> globalBindings, IVariableService variableService, ILocalVariableService localVariableService, CancellationToken cancellationToken = default)
        {
            var result = new List<BackupData>();
            var copiedIds = new HashSet<Guid>(backupData?.Ids ?? new List<Guid>());

            var variableNames = GetNames(globalBindings);
            if (variableService != null && variableNames.Count > 0)
            {
                var variables = await variableService.GetByFilterAsync<Variable>(v => v.ParentId == null && variableNames.Contains(v.Name), cancellationToken: cancellationToken)
                    .Where(v => !copiedIds.Contains(v.UniqueId)).ToListAsync(cancellationToken).ConfigureAwait(true);
                if (variables.Count > 0)
                {
                    result.Add(new BaseBackupData<Variable, IVariableService>(variableService, variables, ObjectType.Variable));

                    var folderIds = variables.Where(v => v.FolderId.HasValue).Select(v => v.FolderId.Value).Distinct().ToList();
                    if (folderIds.Count > 0)
                    {
                        var folders = await variableService.GetByIdsAsync<VariableFolder>(folderIds, cancellationToken: cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true);
                        result.Add(new BaseBackupData<VariableFolder, IVariableService>(variableService, folders, ObjectType.VariableFolder));
                    }
                }
            }

            var localNames = GetNames(localBindings);
            if (localVariableService != null && localNames.Count > 0)
            {
                var localVariables = await localVariableService.GetByFilterAsync<LocalVariable>(v => v.ParentId == null && localNames.Contains(v.Name), cancellationToken: cancellationToken)
                    .Where(v => !copiedIds.Contains(v.UniqueId)).ToListAsync(cancellationToken).ConfigureAwait(true);
                if (localVariables.Count > 0)
                {
                    result.Add(new BaseBackupData<LocalVariable, ILocalVariableService>(localVariableService, localVariables, ObjectType.LocalVariable));
                }
            }

            return result;
        }

        /// <summary>The copied variables of <paramref name="filePath"/> whose names the project does not hold.</summary>
        public static async Task<VariableCopyPasteInfo> GetVariableToCreate(string filePath, IPropertyObjectSerializer serializer, IVariableService service,
            CancellationToken cancellationToken = default)
        {
            var info = new VariableCopyPasteInfo();
            var variables = await serializer.DeserializeAllNonBlockingAsync<Variable>(filePath).ToListAsync(cancellationToken).ConfigureAwait(true);
            var names = variables.Select(v => v.Name).ToList();
            var existing = await service.GetByFilterAsync<Variable, string>(v => v.ParentId == null && names.Contains(v.Name), v => v.Name, cancellationToken)
                .ToHashSetAsync(cancellationToken).ConfigureAwait(true);

            foreach (var variable in variables.Where(v => !existing.Contains(v.Name)))
            {
                (variable.FolderId.HasValue ? info.VariablesWithFolder : info.Variables).Add(variable);
            }

            return info;
        }

        /// <summary>The copied local variables of <paramref name="filePath"/> whose names the screen does not hold.</summary>
        public static async Task<LocalVariableCopyPasteInfo> GetLocalVariableToCreate(string filePath, IPropertyObjectSerializer serializer, ILocalVariableService service,
            CancellationToken cancellationToken = default)
        {
            var info = new LocalVariableCopyPasteInfo();
            var localVariables = await serializer.DeserializeAllNonBlockingAsync<LocalVariable>(filePath).ToListAsync(cancellationToken).ConfigureAwait(true);
            var names = localVariables.Select(v => v.Name).ToList();
            var existing = await service.GetByFilterAsync<LocalVariable, string>(v => v.ParentId == null && names.Contains(v.Name), v => v.Name, cancellationToken)
                .ToHashSetAsync(cancellationToken).ConfigureAwait(true);
            info.LocalVariables.AddRange(localVariables.Where(v => !existing.Contains(v.Name)));
            return info;
        }

        /// <summary>
        /// The copied folders of <paramref name="filePath"/>: one the project holds by name is mapped to it, a symbol folder's
        /// namesake is created under a free name, the others are created as they are.
        /// </summary>
        public static async Task<FolderCopyPasteInfo> GetVariableFolderToCreate(string filePath, IPropertyObjectSerializer serializer, IVariableService service,
            CancellationToken cancellationToken = default)
        {
            var info = new FolderCopyPasteInfo();
            var folders = await serializer.DeserializeAllNonBlockingAsync<VariableFolder>(filePath).ToListAsync(cancellationToken).ConfigureAwait(true);
            var projectFolders = await service.GetByFilterAsync<VariableFolder>(cancellationToken: cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true);
            var takenNames = new HashSet<string>(projectFolders.Select(f => f.Name), StringComparer.OrdinalIgnoreCase);

            foreach (var folder in folders)
            {
                var namesake = projectFolders.FirstOrDefault(f => string.Equals(f.Name, folder.Name, StringComparison.OrdinalIgnoreCase));
                if (namesake != null && !namesake.IsSymbol)
                {
                    info.ExistingFolderMapping[folder.UniqueId] = namesake.UniqueId;
                    continue;
                }

                if (namesake != null)
                {
                    var index = 1;
                    string newName;
                    while (takenNames.Contains(newName = folder.Name + "_" + index))
                    {
                        index++;
                    }

                    info.RenamedFolderNames[folder.Name] = newName;
                    folder.Name = newName;
                }

                folder.IsSymbol = false;
                takenNames.Add(folder.Name);
                info.NewFoldersToCreate.Add(folder);
            }

            return info;
        }

        /// <summary>
        /// Puts the folder variables into their folders: a folder the project holds takes them under its id, a folder the paste
        /// creates keeps its own; a variable whose folder was not copied goes to the root.
        /// </summary>
        public static FolderPostMappingInfo UpdateFolderAndVariableToCreate(IList<Variable> variablesWithFolder, IList<VariableFolder> newFoldersToCreate,
            IDictionary<Guid, Guid> existingFolderMapping)
        {
            var info = new FolderPostMappingInfo();
            foreach (var variable in variablesWithFolder ?? new List<Variable>())
            {
                if (existingFolderMapping != null && existingFolderMapping.TryGetValue(variable.FolderId.Value, out var projectFolderId))
                {
                    variable.FolderId = projectFolderId;
                }
                else if (newFoldersToCreate == null || newFoldersToCreate.All(f => f.UniqueId != variable.FolderId))
                {
                    variable.FolderId = null;
                }

                info.FolderVariables.Add(variable);
            }

            return info;
        }

        /// <summary>Points the bindings of <paramref name="objects"/> that name a renamed folder ("Folder.Variable") at its new name.</summary>
        public static void UpdateBindings<T>(IDictionary<string, string> renamedFolderNames, IEnumerable<T> objects)
            where T : PropertyObject
        {
            if (renamedFolderNames == null || renamedFolderNames.Count == 0 || objects == null)
            {
                return;
            }

            foreach (var (_, binding) in objects.SelectMany(o => o.EnumerateAllBoundProperties()))
            {
                var bindingText = binding.BindingText;
                var separator = bindingText?.IndexOf('.') ?? -1;
                if (separator > 0 && renamedFolderNames.TryGetValue(bindingText.Substring(0, separator), out var newName))
                {
                    binding.BindingText = newName + bindingText.Substring(separator);
                }
            }
        }

        /// <summary>The names of the variables the bindings read ("Motor.Speed[2]" reads "Motor").</summary>
        private static List<string> GetNames(IEnumerable<BindingValue> bindings) =>
            (bindings ?? Enumerable.Empty<BindingValue>())
                .Where(b => !b.IsUndefined)
                .Select(b => b.BindingText.Trim().Split('.', '[')[0])
                .Distinct()
                .ToList();
    }
}
