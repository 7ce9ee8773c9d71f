/*
 * Describes a project that can be loaded, optionally from a path, saved, closed, and used to
 * generate simulation files, and exposes its environment, panel and target services.
 */
using Bellero.DomainLayer.Interface.Services;
namespace Bellero.LanreLix.Interfaces.V30 {
	internal interface IV30Project {
		IApplicationEnvService ApplicationEnvService { get; }
		IMigrateServicePanel MigratePanelService { get; }
		IMigrateServiceTarget MigrateServiceTarget { get; }
		void Close();
		bool GenerateSimulationFiles(string runtimeFolderPath);
		bool LoadProject(string sourcePath = null);
		void SaveProject(string destinationPath);
	}
}
