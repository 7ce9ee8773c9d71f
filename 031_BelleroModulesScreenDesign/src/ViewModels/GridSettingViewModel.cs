/*
 * Holds the designer grid, snap, ruler and cursor settings, and reports requests through the
 * GridSettingFun event, passing the setting item concerned. Defaults are applied during
 * construction. The ruler, cursor and snap commands only raise the event with their item and do
 * not change IsViewRuler, IsCursorEnable or IsSnapGrid themselves. The grid command opens a dialog
 * through PopupRequest, seeded with the current values, and copies them back only on confirmation.
 * A ClosedProjectEvent subscription resets IsScreenDesignLoaded to false.
 */
using System;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;

using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Events;
using Bellero.Modules.ScreenDesign.ViewModels.Dialogs;
using Bellero.ScriptServices;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
   public sealed class GridSettingViewModel : BindableBase, IDisposable
   {
      private bool _IsScreenDesignLoaded;
      public InteractionRequest<ShowGridDialogViewModel> PopupRequest { get; } = new InteractionRequest<ShowGridDialogViewModel>();

      public event GridSettingFunction GridSettingFun;

      #region :  Constructor(s)  :

      public GridSettingViewModel(IEventAggregator eventAggregator)
      {
         // A null aggregator is accepted: the view model then never learns that a project was
         // closed, and IsScreenDesignLoaded keeps its last value.
         if(eventAggregator != null)
         {
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe((e) => { IsScreenDesignLoaded = false; });
         }

         // Defaults are set before the commands exist. PropertyChanged fires from these setters,
         // but no handler can be attached while the constructor is still running.
         this.OnGridSettingsIntialize();
         this.ShowDesignerGridCommand = new DelegateCommand(this.OnShowDesignerGridCommand);
         this.ShowSnapGridCommand = new DelegateCommand(this.OnShowSnapGridCommand);
         this.ShowLineCursorCommand = new DelegateCommand(this.OnShowLineCursorCommand);
         this.ShowViewRulerCommand = new DelegateCommand(this.OnShowViewRulerCommand);
      }

      #endregion

      #region :  Public properties  :

      private bool _IsViewRuler;
      public DelegateCommand ShowViewRulerCommand { get; private set; }

      private bool _IsCursorEnable;
      public DelegateCommand ShowLineCursorCommand { get; private set; }

      private bool _IsSnapGrid;
      public DelegateCommand ShowSnapGridCommand { get; private set; }

      public DelegateCommand ShowDesignerGridCommand { get; private set; }

      /// <summary>
      /// Like the other auto-properties here, this raises no change notification, so updates,
      /// including values copied back from the grid dialog, are not pushed to bindings.
      /// </summary>
      public bool IsShownGrid { get; set; }

      public int GridSize { get; set; }

      public Color GridColor { get; private set; }

      public bool GridType { get; private set; }

      public Color LineCursorColor { get; private set; }

      public bool IsShownLayoutDummyLine { get; private set; }

      public Color LayoutDummyLineColor { get; private set; }

      /// <summary>
      /// Only this property uses SetProperty, which skips notification when the value is unchanged;
      /// the three properties below notify on every assignment.
      /// </summary>
      public bool IsScreenDesignLoaded
      {
         get { return _IsScreenDesignLoaded; }
         set { this.SetProperty(ref _IsScreenDesignLoaded, value); }
      }
      #endregion

      #region :  Notifying properties  :

      public bool IsViewRuler
      {
         get { return _IsViewRuler; }
         set
         {
            _IsViewRuler = value;
            OnPropertyChanged("IsViewRuler");
         }
      }

      public bool IsCursorEnable
      {
         set
         {
            _IsCursorEnable = value;
            OnPropertyChanged("IsCursorEnable");
         }
         get
         {
            return _IsCursorEnable;
         }
      }

      public bool IsSnapGrid
      {
         set
         {
            _IsSnapGrid = value;
            OnPropertyChanged("IsSnapGrid");
         }
         get
         {
            return _IsSnapGrid;
         }
      }
      #endregion

      #region :  Command methods  :

      private void OnShowViewRulerCommand()
      {
         this.OnUpodateGridSetting(GridSettingsItem.VIEW_RULER);
      }

      private void OnShowLineCursorCommand()
      {
         this.OnUpodateGridSetting(GridSettingsItem.CURSOR_LINE);
      }

      private void OnShowSnapGridCommand()
      {
         this.OnUpodateGridSetting(GridSettingsItem.SNAP_GRID);
      }

      private void OnShowDesignerGridCommand()
      {
         ShowGridDialog(null);
      }

      #region :  Grid dialog  :

      [CoverageExclude]
      private void ShowGridDialog(object sender)
      {
         // The dialog edits its own copy of the seven values, so cancelling leaves this view model
         // untouched.
         var confirmation = new ShowGridDialogViewModel();

         confirmation.IsShownGrid = this.IsShownGrid;
         confirmation.GridSize = this.GridSize;
         confirmation.GridColor = this.GridColor;
         confirmation.GridType = this.GridType;
         confirmation.LineCursorColor = this.LineCursorColor;
         confirmation.IsShownLayoutDummyLine = this.IsShownLayoutDummyLine;
         confirmation.LayoutDummyLineColor = this.LayoutDummyLineColor;

         // Values are read back from confirmation only when returned.Confirmed is true. The event
         // is then raised with NONE rather than a specific toggle item.
         this.PopupRequest.Raise(confirmation, returned => {
            if(returned.Confirmed)
            {
               this.IsShownGrid = confirmation.IsShownGrid;
               this.GridSize = confirmation.GridSize;
               this.GridColor = confirmation.GridColor;
               this.GridType = confirmation.GridType;
               this.LineCursorColor = confirmation.LineCursorColor;
               this.IsShownLayoutDummyLine = confirmation.IsShownLayoutDummyLine;
               this.LayoutDummyLineColor = confirmation.LayoutDummyLineColor;
               this.OnUpodateGridSetting(GridSettingsItem.NONE);
            }
         });
      }

      #endregion

      #endregion

      #region :  Private methods  :

      /// <summary>
      /// Defaults: grid hidden, size 16, light-blue grid, white cursor line, ruler and layout dummy
      /// line shown, snap and cursor off.
      /// </summary>
      private void OnGridSettingsIntialize()
      {
         this.IsShownGrid = false;
         this.GridColor = Colors.LightBlue;
         this.GridSize = 16;
         this.GridType = false;
         this.LineCursorColor = Colors.White;
         this.IsViewRuler = true;
         this.LayoutDummyLineColor = Colors.SkyBlue;
         this.IsShownLayoutDummyLine = true;
         this.IsSnapGrid = false;
         this.IsCursorEnable = false;
      }

      private void OnUpodateGridSetting(GridSettingsItem grid)
      {
         // With no subscriber the request is dropped, for dialog confirmations as well as toggles.
         if(this.GridSettingFun != null)
         {
            GridSettingFun(grid);
         }
      }
      #endregion

      #region :  IDisposable interface  :
      public void Dispose()
      {
         this.Dispose(true);
      }

      /// <summary>
      /// The disposing flag changes nothing; disposal only suppresses finalization.
      /// </summary>
      private void Dispose(Boolean disposing)
      {
         GC.SuppressFinalize(this);
      }

      #endregion

      #region :  Public delegates  :

      /// <summary>
      /// Handlers receive VIEW_RULER, CURSOR_LINE or SNAP_GRID from the matching command, or NONE
      /// after a confirmed grid dialog.
      /// </summary>
      public delegate void GridSettingFunction(GridSettingsItem gridSettingItem);

      #endregion
   }
}
