/*
 * Generates data logging code into the given output path.
 */
namespace Bellero.DomainLayer.Interfaces.DataLogging
{
    internal interface IDataLoggingCodeGenerator
    {
        void Generate(string outputPath);
    }
}
