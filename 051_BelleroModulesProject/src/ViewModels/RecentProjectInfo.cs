/*
 * Entry for a recently opened project. The name is derived from the path, for example
 * C:\p\Plant.prj gives Plant, and only the pin state can change, raising change notification.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Bellero.Core;

namespace Bellero.Modules.Project.ViewModels;

public class RecentProjectInfo : BindableBase
{
    private bool _isPinned;

    public RecentProjectInfo(string projectPath)
    {
        ProjectPath = projectPath ?? throw new ArgumentNullException(nameof(projectPath));
        ProjectName = Path.GetFileNameWithoutExtension(projectPath);
    }

    [IgnoreDataMember]
    public string ProjectName { get; }

    public string ProjectPath { get; }

    public bool IsPinned
    {
        get => _isPinned;
        set => SetProperty(ref _isPinned, value);
    }
}
