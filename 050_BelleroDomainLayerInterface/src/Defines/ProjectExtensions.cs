using System;

namespace Bellero.DomainLayer.Interface.Defines
{
    /// <summary>
    /// Lowercase project file extensions with no leading dot.
    /// </summary>
    public enum ConvenienceProjectExtension{ csp3p, csp3e, p3e, p3p};

    public interface IProjectRelatedExtensions
    {
        string Extension { get; set; }
        string Type { get; set; }
    }
    
    /// <summary>
    /// contains a project related extension 
    /// </summary>
    public class ComplexFile
    {
        public string Name;
        public string Description;
    }

    /// <summary>
    /// contains a project related extension 
    /// </summary>
    public class ProjectRelatedExtensions : IProjectRelatedExtensions
    {
        public string Extension { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
    }
}
