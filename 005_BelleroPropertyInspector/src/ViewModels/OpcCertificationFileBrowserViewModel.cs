/*
 * Edits a certificate file path property. BrowseFileCommand opens a file dialog, and a non-blank
 * chosen path is written through Data. The Data setter turns the path into a property value and
 * applies it with the graphic object's SetPropertyValue. It then records the change for undo and
 * raises a modified event for the parent struct or for the property itself. The dialog service is
 * resolved from the Unity container at construction and released on Dispose.
 */
using System.ComponentModel;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;

namespace Bellero.PropertyInspector.ViewModels
{
    public class OpcCertificationFileBrowserViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Dialog filters in the pipe-separated label|pattern form: DER or CER certificate files,
        /// or CRL files.
        /// </summary>
        private const string AllowedCertificateFileType = @"Der Files(*.der)|*.der" + "|" + @"Cer Files(*.cer)|*.cer";
        private const string AllowedCrlFileType = @"Crl Files(*.crl)|*.crl";
        private const string AllowedFileType = @"Der Files(*.der)|*.der" + "|" + @"Cer Files(*.cer)|*.cer";

        private IDialogService dialogService;

        /// <summary>
        /// Created once in the constructor; it runs OpenFile.
        /// </summary>
        public DelegateCommand BrowseFileCommand { get; }

        public OpcCertificationFileBrowserViewModel(IProperty property, IUndoRedoGroup undoGroup,
                                                   IPropertyObject graphicObj, IScreenFocusManager focusManager,
                                                   IFactoryAggregator factoryAggregator, ITargetService targetService,
                                                   IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer) : 
            base (property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            this.dialogService = unityContainer.Resolve<IDialogService>();
            this.BrowseFileCommand = new DelegateCommand(this.OpenFile);
        }

        public override object Data
        {
            get => (this.Property.Value as IValueContainer)?.Data;
            set
            {
                if (Equals(Data, value))
                {
                    return;
                }

                // When the current data is not a property value, a value of the same type built from
                // the current data (or an empty string when there is none) stands in as the undo "old" value.
                var oldPropertyValue =
                    Data as IPropertyValue ?? PropertyHelper.GetPropertyValue(Data ?? string.Empty, Type, null, false);
                // Built with the same Type argument as the old value, so the old and new values
                // reach the undo entry in matching form.
                var newPropertyValue = PropertyHelper.GetPropertyValue(value, Type, null, false);

                // This check comes after both values are built; with no property, nothing is
                // applied.
                if (this.Property == null)
                {
                    return;
                }

                // Undo is recorded and events are raised only when SetPropertyValue reports
                // success; a false result leaves everything unchanged.
                if (GraphicObject.SetPropertyValue(Property, newPropertyValue))
                {
                    this.IsValueChangedFromPropertyInspector = true;

                    if (this.UndoGroup != null)
                    {
                        var property = this.Property;

                        if (property != null)
                        {
                            // The focus manager's UpdateUndoStack delegate takes precedence.
                            // Without it, a CommonUpdatePropertyCommand carrying both values' data
                            // is pushed onto UndoGroup.
                            if (this.FocusManager?.UpdateUndoStack != null)
                            {
                                this.FocusManager.UpdateUndoStack(this.GraphicObject, property.GetFullName(), oldPropertyValue,
                                    newPropertyValue);
                            }
                            else
                            {
                                var command = new CommonUpdatePropertyCommand(this.GraphicObject, property, property.GetFullName(),
                                    oldPropertyValue.GetValueData(), newPropertyValue.GetValueData(), this.FocusManager);

                                this.UndoGroup.Push(command, false, false);
                            }
                        }
                    }

                    // Updates property editor
                    if (this.Property.Parent != null)
                    {
                        // For a property inside a struct, the event is named P_ plus the parent's
                        // name, e.g. a parent Security gives P_Security, and IsChecked becomes
                        // true. A top-level property raises its own name and clears IsChecked.
                        var parentPropertyName = "P_" + this.Property.Parent.Name;
                        this.OnPropertyModified(new PropertyChangedEventArgs(parentPropertyName));
                        this.IsChecked = true;
                    }
                    else
                    {
                        this.IsChecked = false;
                        this.OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
                    }
                }

            }
        }

        /// <summary>
        /// The dialog service reference is dropped after base disposal, so after Dispose, OpenFile
        /// has no service to call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.dialogService = null;
        }

        /// <summary>
        /// Any change reported to the base also raises a Data change, so bindings read the path
        /// again.
        /// </summary>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            this.OnPropertyChanged(() => this.Data);
        }

        private string imagePath = string.Empty;

        /// <summary>
        /// The name CertificationFilePath selects the DER/CER filter; every other property name
        /// gets the CRL filter.
        /// </summary>
        private void OpenFile()
        {
            var path = "";
            if (this.Name == "CertificationFilePath")
            {
                path = this.dialogService.OpenFileDialog(string.Empty, AllowedCertificateFileType);
            }
            else
            {
                path = this.dialogService.OpenFileDialog(string.Empty, AllowedCrlFileType);
            }


            // An empty or whitespace result leaves Data untouched, so no undo entry is recorded.
            if (!string.IsNullOrWhiteSpace(path))
            {
                Data = path;
            }
        }
    }
}
