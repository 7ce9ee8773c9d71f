/*
 * Project model for export output: SetOutputDirectory and ExtractOutput each report success as a
 * bool, and CurrentOutPath holds the output path.
 */
using Bellero.SharedInterfaces.Interfaces;
namespace Bellero.DomainLayer.Interface.Models
{
    public interface IOutputEnvironment : IProjectModel, IPropertyObject
    {
        #region Public Functions
       bool ExtractOutput(string exportPath);
        bool SetOutputDirectory(string directory);
        #endregion

        #region Properties

        string CurrentOutPath { get; set; }
        #endregion
    }
}
