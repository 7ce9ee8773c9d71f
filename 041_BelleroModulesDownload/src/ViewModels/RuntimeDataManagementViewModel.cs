using System.Collections.Generic;
using System.Linq;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Domain.Core.DownloadManagement;

namespace Bellero.Modules.Download.ViewModels
{
    /// <summary>
    /// The dialog that asks, before a download, which runtime data on the panel to keep and which to clear or
    /// overwrite: one row per kind of data, in groups; "Keep all" and "Clear all" tick every row.
    /// </summary>
    public class RuntimeDataManagementViewModel : DialogViewModelBase
    {
        private bool? _keepAllChecked;
        private bool? _clearAllChecked;

        public RuntimeDataManagementViewModel()
        {
            DialogContext = new DialogContext();
        }

        public override DialogContext DialogContext { get; protected set; }

        public List<RunTimeDataGroup> AllGroups { get; } = new List<RunTimeDataGroup>();

        /// <summary>What the download does with the runtime data; the rows' choices apply unless all is refreshed.</summary>
        public RuntimeDataManagement RtData { get; set; }

        /// <summary>True when every row keeps its data, false when none does, null for a mix.</summary>
        public bool? KeepAllChecked
        {
            get => _keepAllChecked;
            set
            {
                if (SetProperty(ref _keepAllChecked, value) && value.HasValue)
                {
                    foreach (RunTimeDataSets row in Rows.Where(row => row.IsKeepEnabled))
                    {
                        row.IsKeepSelected = value.Value;
                    }
                }
            }
        }

        /// <summary>True when every row clears its data, false when none does, null for a mix.</summary>
        public bool? ClearAllChecked
        {
            get => _clearAllChecked;
            set
            {
                if (SetProperty(ref _clearAllChecked, value) && value.HasValue)
                {
                    foreach (RunTimeDataSets row in Rows.Where(row => row.IsClearEnabled))
                    {
                        row.IsClearSelected = value.Value;
                    }
                }
            }
        }

        private IEnumerable<RunTimeDataSets> Rows => AllGroups.SelectMany(group => group.Items).ToList();

        protected override System.Threading.Tasks.Task<bool> ExecuteOkAsync(object obj)
        {
            DialogContext = new DialogContext { DialogResult = true };
            return base.ExecuteOkAsync(obj);
        }

        /// <summary>A row changed: the "all" boxes follow the rows.</summary>
        internal void OnRowChanged()
        {
            List<RunTimeDataSets> rows = Rows.ToList();
            _keepAllChecked = AllOrNone(rows.Count(row => row.IsKeepSelected), rows.Count);
            _clearAllChecked = AllOrNone(rows.Count(row => row.IsClearSelected), rows.Count);
            OnPropertyChanged(nameof(KeepAllChecked));
            OnPropertyChanged(nameof(ClearAllChecked));
        }

        private static bool? AllOrNone(int selected, int count) => selected == count ? true : selected == 0 ? false : null;
    }

    /// <summary>A group of rows under one header.</summary>
    public class RunTimeDataGroup
    {
        public string Name { get; set; }

        public string GroupName { get; set; }

        public List<RunTimeDataSets> Items { get; set; } = new List<RunTimeDataSets>();
    }

    /// <summary>One kind of runtime data: keep it, or clear (overwrite) it; the two choices exclude each other.</summary>
    public class RunTimeDataSets : BindableBase
    {
        private readonly RuntimeDataManagementViewModel _owner;
        private bool _isKeepSelected;
        private bool _isClearSelected;

        public RunTimeDataSets(RuntimeDataManagementViewModel owner)
        {
            _owner = owner;
        }

        public string Name { get; set; }

        /// <summary>The name of the kind of data (an <see cref="InformationData"/> name).</summary>
        public string GroupName { get; set; }

        /// <summary>The text of the clear choice ("Clear" or "Overwrite").</summary>
        public string ClearOrOverWriteText { get; set; }

        public bool IsVisible { get; set; }

        public bool IsKeepEnabled { get; set; }

        public bool IsClearEnabled { get; set; }

        public bool IsKeepSelected
        {
            get => _isKeepSelected;
            set
            {
                if (SetProperty(ref _isKeepSelected, value))
                {
                    if (value)
                    {
                        IsClearSelected = false;
                    }

                    _owner?.OnRowChanged();
                }
            }
        }

        public bool IsClearSelected
        {
            get => _isClearSelected;
            set
            {
                if (SetProperty(ref _isClearSelected, value))
                {
                    if (value)
                    {
                        IsKeepSelected = false;
                    }

                    _owner?.OnRowChanged();
                }
            }
        }
    }
}
