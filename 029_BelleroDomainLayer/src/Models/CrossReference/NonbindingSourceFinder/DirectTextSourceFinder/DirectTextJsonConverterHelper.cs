/*
 * Loads the direct-text configuration once and hands out the parsed result. The static constructor
 * runs on first use of the class. It resolves the file helper and the environment service from the
 * domain service locator, then reads Configs/DirectText.dat under the application data path.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Services;
using Bellero.Utilities;

using System.IO;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    internal class DirectTextJsonConverterHelper
    {
        private static readonly DirectTextJsonData DirectTextJsonData = null;

        static DirectTextJsonConverterHelper()
        {
            var serviceFileHelper = DomainServiceLocator.Default.Resolve<IServiceFileHelper>();
            var envService = DomainServiceLocator.Default.Resolve<IApplicationEnvService>();

            // Without a data path the field stays null, so GetDirectTextJsonData returns null.
            if (envService.ApplicationBelleroDataPath is null) return;
            var directTextFileFullName = Path.Combine(envService.ApplicationBelleroDataPath, "Configs", "DirectText.dat");
            var jSonContent = serviceFileHelper.ReadFile(directTextFileFullName);
            // An exception thrown while reading or parsing here surfaces as a
            // TypeInitializationException on every later use of the class.
            DirectTextJsonData = JsonHelper.ToJson<DirectTextJsonData>(jSonContent);
        }

        public static DirectTextJsonData GetDirectTextJsonData()
        {
            return DirectTextJsonData;
        }
    }
}
