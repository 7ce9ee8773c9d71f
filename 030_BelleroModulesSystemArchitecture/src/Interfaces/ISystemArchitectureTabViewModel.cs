/*
 * Declares a tab view model that also implements IDelete and is identified by driver id and item
 * type, with calls to load data, update errors, deactivate and clean up.
 */
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Interfaces;
using Bellero.Modules.SystemArchitecture.Events;
using System.Windows;
using Xceed.Wpf.DataGrid;

namespace Bellero.Modules.SystemArchitecture.Interfaces
{
    public interface ISystemArchitectureTabViewModel : IDelete
    {
        int DriverID { get;}
        SystemArchitectureItemType ItemType { get; set; }

        void CleanUp();

        void LoadData(SystemArchitectureItemType universeItemType, int driverID);

        void UpdateErrors(TargetFeedbackSelectedEventArgs obj);

        void Deactivate();
    }
}
