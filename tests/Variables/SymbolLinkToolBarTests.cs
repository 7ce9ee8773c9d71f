namespace Bellero.Tests.Variables
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using Bellero.Core;
    using Bellero.Modules.Variables.ViewModels.Symbol;
    using Bellero.Tests.SystemArchitecture;
    using global::Domain.Core.Common;
    using global::Domain.Core.ImportExport;
    using global::Domain.Core.SystemArchitecture;
    using global::Domain.Core.VariableManagement;
    using JaldeMex.SymbolSharing;
    using Xunit;

    /// <summary>
    /// The symbol-link toolbar on a project from the shipped template with the ModbusTCP driver added: it offers the
    /// equipment that the designer's App.config gives symbol formats and that no folder is named after, with the shipped
    /// SymbolBrick's formats that the entry names; a symbol file is imported through them. The toolbar itself does not
    /// load under Mono (WPF's Application): the calls it makes are made here, in its order.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class SymbolLinkToolBarTests
    {
        [Fact]
        public async Task TheAddedEquipmentIsOfferedWithTheSoMachineFormatAndLinkedToASoMachineFile()
        {
            var file = Path.Combine(Path.GetTempPath(), "packer_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file,
                "<Symbolconfiguration xmlns='http://www.3s-software.com/schemas/Symbolconfiguration.xsd'><Header><Version>3.5.16.0</Version><ProjectInfo name='Packer' devicename='M262' /></Header>" +
                "<TypeList><TypeSimple name='T_INT' iecname='INT' typeclass='Int' size='2' /></TypeList>" +
                "<NodeList><Node name='Application'><Node name='Counter' type='T_INT' access='ReadWrite' /></Node></NodeList></Symbolconfiguration>");
            try
            {
                var start = await SystemArchitectureStart.StartAsync();
                var (series, models) = await AddDriverDialogTests.ListAsync(start);
                await AddDriverDialogTests.AddAsync(start, series, models[0]);
                var variables = start.Provider.Resolve<IServiceClientFactory>().GetInstance<IVariableService>(start.Project);
                var dataPath = start.Provider.Resolve<IServiceClientFactory>().GetInstance<IAppEnvService>(start.Project).BelleRoDataPath;

                // The constructor points the engine at SymbolBrick; the equipment list's first is selected, then its formats' first.
                SymbolLinkHelper.SetModuleFolderPath(Path.Combine(dataPath, "SymbolBrick"));
                var equipment = Assert.Single(await FillEquipmentsAsync(start.Drivers, variables));
                var formats = SymbolLinkHelper.GetSupportedSymbolFormats(equipment, dataPath).ToList();
                var format = Assert.Single(formats);
                Assert.Equal(new[] { "ES010_1", "SoMachine (*.xml)|*.xml" }, new[] { format.DisplayExtension, format.FileOpenFilterText });

                // The link's import (AddSymbolLinkAfterValidationAsync), the file chosen in the import dialog.
                Assert.False(SymbolLinkHelper.IsSymbolFileEncrypted(file, format));
                var result = await variables.Import(new SymbolImportParams(file, ImportFileType.Symbol, start.Project, null)
                {
                    EquipmentName = equipment.Name,
                    FilterIndex = formats.IndexOf(format),
                    FileFormat = format.DisplayExtension,
                    ImportOption = ImportOption.ImportAsNew
                });

                Assert.True(result.Imported);
                var folder = Assert.Single(await variables.GetByFilterAsync<VariableFolder>(f => f.IsSymbol).ToListAsync());
                Assert.Equal("ZallanexModbusTCPEquipment1", folder.Name);
                var counter = Assert.Single(await variables.GetByFilterAsync<Variable>().ToListAsync());
                Assert.Equal(new object[] { "Counter", folder.UniqueId, true }, new object[] { counter.Name, counter.FolderId, counter.IsSymbolVariable });
                Assert.Empty(await FillEquipmentsAsync(start.Drivers, variables));

                // The toolbar reads the designer's App.config; the tests' host reads its own, which holds the same entry.
                var shipped = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bellero.Main.exe.config")).Descendants("add").Single(a => (string)a.Attribute("key") == equipment.InternalName);
                Assert.Equal((string)shipped.Attribute("value"), ConfigurationManager.AppSettings[equipment.InternalName]);
            }
            finally
            {
                SymbolsSharingManager.ModuleFolder = null;
                File.Delete(file);
            }
        }

        /// <summary>The toolbar's equipment list (FillEquipmentsAsync): the equipment with symbol formats that no folder is named after.</summary>
        private static async Task<List<Equipment>> FillEquipmentsAsync(IDriverService drivers, IVariableService variables)
        {
            var equipments = await drivers.GetByFilterAsync<Equipment>().ToListAsync();
            var eqpNames = equipments.Select(x => x.Name).ToHashSet();
            var folderNames = await variables.GetByFilterAsync<VariableFolder, string>(x => eqpNames.Contains(x.Name), x => x.Name).ToListAsync();
            return equipments.Where(equipment => !folderNames.Contains(equipment.Name) && SymbolLinkHelper.GetSupportedFormatsFromConfig(equipment)?.Count > 0).ToList();
        }
    }
}
