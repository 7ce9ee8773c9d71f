/*
 * Extends a file-dialog control with a disabled combo box that lists equipment names and
 * preselects one. The constructor copies each equipment name into a local list, binds the combo
 * box to it, and selects the entry whose name matches the given equipment. The selection-changed
 * handler stores the chosen name, and GetEquipmentName returns it. The stored name stays empty
 * until the handler has run. Before the system dialog opens, the start folder is set and, on older
 * Windows, the places bar.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.Utilities;
using FileDialogExtenders;

namespace Bellero.Modules.Variables.Views
{
    [CoverageExclude]
    public partial class SymbolFileImportDialog : FileDialogControlBase
    {
        private readonly List<Equipment> _equipment = new List<Equipment>();

        public SymbolFileImportDialog(IReadOnlyCollection<IEquipment> equipments, IEquipment selectedEquipment)
        {
            InitializeComponent();

            var equipmentNames = GetEquipments(equipments);
            CmbEquipmentName.DataSource = equipmentNames;
            CmbEquipmentName.DisplayMember = "Name";
            // FindIndex gives -1 when no name matches, which leaves nothing selected.
            // selectedEquipment must not be null.
            CmbEquipmentName.SelectedIndex = equipmentNames.FindIndex(x =>  x.Name != null && x.Name == selectedEquipment.Name);
            CmbEquipmentName.Enabled = false;
        }

        private string _selectedEquipmentName = string.Empty;

        public string GetEquipmentName()
        {
            return _selectedEquipmentName;
        }

        protected override void OnPrepareMSDialog()
        {
            // The file dialog starts in the user's Pictures folder unless the caller set a folder.
            if (string.IsNullOrEmpty(FileDlgInitialDirectory))
            {
                FileDlgInitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }
            // This runs only when the OS major version is below 6.
            if (Environment.OSVersion.Version.Major < 6)
            {
                FileDialogPlaces.SetPlaces(MSDialog, new object[] { @"c:\", 17, 6, 4, 20 });
            }

            base.OnPrepareMSDialog();
        }

        private void EquipmentName_SelectionChanged(object sender, EventArgs e)
        {
            if (CmbEquipmentName.SelectedItem is Equipment equipment)
            {
                _selectedEquipmentName = equipment.Name;
            }
        }
        private List<Equipment> GetEquipments(IEnumerable<IEquipment> equipments)
        {
            // The list is cleared first so that repeated calls do not duplicate entries. The
            // returned list is the same field instance that is bound as DataSource.
            _equipment.Clear();

            foreach (var equipment in equipments)
            {
                _equipment.Add(new Equipment
                {
                    Name = equipment.Name
                });
            }
            return _equipment;
        }
    }
}
