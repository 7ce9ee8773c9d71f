/*
 * Lets the user pick a symbol file for an equipment and records the choice in File, FilterIndex
 * and SelectedEquipmentName. In system mode the pick goes through the device explorer dialog;
 * otherwise a customized Windows Forms open-file dialog is used. The import folder lives in static
 * fields: the constructor resets it to the project location, and a successful file pick replaces
 * it with the chosen file's directory for later dialogs. Both dialog methods run their UI on the
 * application dispatcher when called from another thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.Variables.ViewModels;
using Bellero.Modules.Variables.Views;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

using FileDialogExtenders;

using Microsoft.Practices.Unity;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Variables.ViewModels
{
    [CoverageExclude]
    public class ImportSymbolFileDialog
    {
        #region Fields

        public string FileFilter;

        public string File { get; set; }

        public int FilterIndex { get; set; }

        public string SelectedEquipmentName { get; set; }

        public static string ImportFolderPath { get; set; }

        public ObservableCollection<IEquipment> Equipments { get; set; }

        /// <summary>
        /// The Personal folder and the ProjectLocation app setting are joined by plain
        /// concatenation, so the setting must supply any separator; a missing setting adds nothing.
        /// </summary>
        public static string ProjectPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + ConfigurationManager.AppSettings["ProjectLocation"];

        /// <summary>
        /// Directory of the last file picked in the file dialog. It is empty until then and shared
        /// by all instances.
        /// </summary>
        public static string DirectoryPath = string.Empty;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Every construction resets ImportFolderPath to ProjectPath and creates that folder if it
        /// does not exist.
        /// </summary>
        public ImportSymbolFileDialog(string filter, ObservableCollection<IEquipment> equipmentList)
        {
            this.FileFilter = filter;
            this.Equipments = equipmentList;
            ImportFolderPath = ProjectPath;
            if (!Directory.Exists(ImportFolderPath))
            {
                Directory.CreateDirectory(ImportFolderPath);
            }
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Shows the dialog for selecting a symbol file, either through the device explorer or through a file dialog.
        /// </summary>
        [CoverageExclude]
        public DialogResult ShowDialog(bool isSystemMode, IEquipment equipment, string selectedFormat, int filterIndex = 0)
        {
            // Stays Ignore unless one of the branches below sets OK.
            DialogResult returnDialogResult = DialogResult.Ignore;
            bool isValidPath = false;
            bool isSymbolSupportedEquipment = false;

            NameValueCollection symbolSupportedSection =
                        System.Configuration.ConfigurationManager.GetSection("SupportedSystemMode") as NameValueCollection;

            // Without the SupportedSystemMode section both flags stay false and the file dialog is
            // used.
            if (symbolSupportedSection != null)
            {
                isValidPath = symbolSupportedSection.AllKeys.Contains(SymbolLinkHelper.GetEquipmentName(equipment));

                // Any equipment with another internal name qualifies. The one name checked here
                // qualifies only when it is listed in the section and the selected format is that
                // exact Modbus-only string.
                isSymbolSupportedEquipment =
                    equipment.InternalName != "ZallanexModbusTCPEquipment"
                    || (isValidPath && equipment.InternalName == "ZallanexModbusTCPEquipment" && selectedFormat == "SoMachine Basic File only MODBUS");
            }

            if (isSystemMode && isValidPath && isSymbolSupportedEquipment == true)
            {
                IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                DomainLayer.Interface.Services.SymbolLink.ISymbolLinkService symbolLinkService = container.Resolve<DomainLayer.Interface.Services.SymbolLink.ISymbolLinkService>();

                System.Windows.Threading.Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;
                // Runs the importer directly when there is no dispatcher or the caller is already
                // on its thread; otherwise it is marshalled there synchronously. Both returns
                // leave the method here, so the GC calls at the end run only after the file
                // dialog.
                if (dispatcher == null || dispatcher.CheckAccess())
                {
                    return InvokeSymbolImporter();
                }
                else
                {
                    return dispatcher.Invoke(new Func<DialogResult>(InvokeSymbolImporter));
                }

                // Always reports OK, so when the explorer closes without a choice File is an empty
                // string. FilterIndex is the zero-based position of selectedFormat among the
                // supported formats, or -1 if it is absent.
                DialogResult InvokeSymbolImporter()
                {
                    string filePath = new DeviceExplorerViewDialog().OpenSystemDeviceExplorer(this.Equipments, equipment, selectedFormat);
                    SelectedEquipmentName = equipment.Name;

                    File = filePath;

                    IEnumerable<ISymbolFileInformation> symbolFormatList = symbolLinkService.GetSupportedSymbolFormat(equipment);
                    string equipmentName = Bellero.Infrastructure.Helpers.SymbolLinkHelper.GetEquipmentNameForConfig(equipment);

                    FilterIndex = symbolFormatList.ToList().FindIndex(x => x.FileOpenFilterText == selectedFormat);
                    returnDialogResult = DialogResult.OK;

                    return returnDialogResult;
                }
            }
            else
            {
                using (SymbolFileImportDialog dlg = new SymbolFileImportDialog(this.Equipments, equipment))
                {
                    using (OpenFileDialog openFileDialog = new OpenFileDialog())
                    {
                        // A directory remembered from an earlier pick overrides the project folder
                        // set by the constructor.
                        if (!string.IsNullOrEmpty(DirectoryPath) && ImportFolderPath != DirectoryPath)
                        {
                            ImportFolderPath = DirectoryPath;
                        }
                        dlg.FileDlgInitialDirectory = ImportFolderPath;
                        dlg.FileDlgCaption = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + "IMPORT_FILEDLG_CAPTION");

                        openFileDialog.InitialDirectory = ImportFolderPath;
                        openFileDialog.Filter = this.FileFilter;
                        // The Forms dialog's FilterIndex is one-based, so passing 0 here selects
                        // the first filter.
                        openFileDialog.FilterIndex = filterIndex + 1;
                        openFileDialog.DefaultExt = ".xsy";
                        openFileDialog.FileName = "Select File";
                        openFileDialog.DereferenceLinks = false;
                        openFileDialog.CheckFileExists = false;
                        openFileDialog.RestoreDirectory = true;

                        // Before OS major version 6, the dialog's places bar is filled with a
                        // fixed list.
                        if (Environment.OSVersion.Version.Major < 6)
                        {
                            FileDialogPlaces.SetPlaces(openFileDialog, new object[] { "c:\\", 17, 6, 4, 20, 3 });
                        }

                        // Shown together with the custom import panel and owned by the WPF main
                        // window through Wpf32Window.
                        if (openFileDialog.ShowDialogEx(dlg, new Wpf32Window(Application.Current.MainWindow)) == DialogResult.OK)
                        {
                            // This branch stores the dialog's one-based index, unlike the
                            // zero-based index set in system mode. The file name comes from the
                            // custom panel, and its directory is remembered in both static folder
                            // fields.
                            this.FilterIndex = openFileDialog.FilterIndex;
                            this.SelectedEquipmentName = equipment.Name;
                            this.File = dlg.FileDlgFileName;
                            DirectoryPath = Path.GetDirectoryName(File);
                            ImportFolderPath = DirectoryPath;
                            returnDialogResult = DialogResult.OK;
                        }
                        else
                        {
                            returnDialogResult = DialogResult.Ignore;
                        }
                    }
                }
            }

            // Forces a full collection and waits for pending finalizers before returning.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            return returnDialogResult;
        }

        /// <summary>
        /// Opens the device selector on the dispatcher thread in the same way as ShowDialog.
        /// Returns the chosen symbol path, or an empty string when the dialog is cancelled.
        /// </summary>
        public string OpenDeviceSelectorDialog(List<string> containerList)
        {
            System.Windows.Threading.Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return OpenDeviceSelector();
            }

            return dispatcher.Invoke(new Func<string>(OpenDeviceSelector));

            string OpenDeviceSelector()
            {
                DeviceExplorerViewDialog deviceExplorerViewDialog = new DeviceExplorerViewDialog();
                string symbolPath = deviceExplorerViewDialog.OpenDeviceSelector(containerList);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                return symbolPath;
            }
        }

        #endregion Public Methods
    }
}
