using Domain.Core.PropertySystem;

namespace Domain.Core.ProjectManagement
{
    /// <summary>The settings of the open project, as the property inspector shows and edits them.</summary>
    public class ProjectSettings : PropertyObject
    {
    }
}
