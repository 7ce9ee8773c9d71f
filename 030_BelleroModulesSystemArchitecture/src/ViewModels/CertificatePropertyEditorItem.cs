/*
 * A property inspector editor for choosing a certificate or CRL file. It checks the path,
 * extension and duplicates before storing the file. A parent property named "NoOfCertification"
 * switches it to certificate mode (.der/.cer); any other parent means CRL mode (.crl). Non-empty
 * paths are stored wrapped in a ResourceValue, and the getter shows that value's DisplayValue.
 * Duplicate detection asks the current store's resource provider for the file's hash and compares
 * it with other non-project resource values in the edited objects. Rejections are shown as status
 * notifications by message key.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Bellero.Core;
using Bellero.Core.PropertyInspector;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using PropertyEditorItem = Bellero.Core.PropertyInspector.PropertyEditorItem;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class CertificatePropertyEditorItem : FileBrowserPropertyEditorItem
    {
        /// <summary>
        /// The parent property name that selects certificate mode instead of CRL mode.
        /// </summary>
        private const string NoOfCertificationPropertyName = "NoOfCertification";

        public CertificatePropertyEditorItem(PropertyEditorItemContext editorItemContext) : base(editorItemContext: editorItemContext)
        {
        }

        public override object Value
        {
            get
            {
                // Any stored value that is not a ResourceValue displays as null.
                return (base.Value as ResourceValue)?.DisplayValue;
            }

            [SuppressMessage("Style", "IDE0060:Nicht verwendete Parameter entfernen", Justification = "<Pending>")]
            set
            {
                // Only non-empty strings are wrapped. An empty string or any other object reaches
                // validation unchanged, and an empty string passes and is stored as-is.
                var valueToSet = value is string stringValue && stringValue.Length > 0 
                    ? new ResourceValue(stringValue) 
                    : value;

                // An invalid value leaves the stored value untouched and only shows the
                // notification.
                if (!IsValidValueCore(valueToSet, out var errorMessageKey))
                {
                    ShowErrorNotification(errorMessageKey);
                    return;
                }

                base.Value = valueToSet;
            }
        }

        protected override bool IsValueEquals(object oldValue, object newValue)
        {
            // Reporting every assignment as a change means re-choosing the same file is still
            // written through.
            return false;
        }

        [SuppressMessage("Style", "IDE0060:Nicht verwendete Parameter entfernen", Justification = "<Pending>")]
        private static IResourceProviderService GetResourceProviderService()
        {
            var currentStoreInfo = AppContextProvider.CurrentContext.CurrentStoreInfo;
            // With no current store there is no provider; the duplicate check turns this into an
            // exception.
            if (currentStoreInfo == null)
                return null;

            var resourceProvider = UIServiceProvider.Instance.GetDomainService<IResourceProviderFactory>().GetProvider(currentStoreInfo);
            return resourceProvider;
        }

        protected override Core.ApplicationServices.OpenFileDialogOptions GetDialogOptions()
        {
            return new Core.ApplicationServices.OpenFileDialogOptions()
            {
                Filter = Parent?.Name == NoOfCertificationPropertyName
                    ? "Der Files(*.der)|*.der|Cer Files(*.cer)|*.cer"
                    : "Crl Files(*.crl)|*.crl"
            };
        }

        protected override void ShowFileBrowser()
        {
            var dialogService = UIServiceProvider.Instance.Resolve<Core.ApplicationServices.IDialogService>();
            var result = dialogService.ShowOpenFileDialog(GetDialogOptions());
            // A cancelled dialog or an empty selection changes nothing.
            if (result == null || !result.Any())
            {
                return;
            }

            // Only the first selected file is used.
            if (!File.Exists(result[0]))
            {
                ShowErrorNotification("ERROR_MESSAGE_INVALID_PATH");
                return;
            }

            var filePath = result[0];
            // The path is validated here, and again by the Value setter after it has been wrapped
            // in a ResourceValue.
            if (!IsValidValueCore(filePath, out var errorMessageKey))
            {
                ShowErrorNotification(errorMessageKey);
                return;
            }

            Value = filePath;
        }

        private static void ShowErrorNotification(string errorMessageKey)
        {
            var applicationService = UIServiceProvider.Instance.Resolve<Core.ApplicationServices.IApplicationService>();
            applicationService.StatusNotificationService.ShowNotification(errorMessageKey);
        }

        protected override bool IsValidValue(object value)
        {
            return IsValidValueCore(value, out _);
        }

        [SuppressMessage("Style", "IDE0060:Nicht verwendete Parameter entfernen", Justification = "<Pending>")]
        private bool IsValidValueCore(object value, out string errorKey)
        {
            // The key stays empty when validation passes, and also for a null value.
            errorKey = "";

            if (value is ResourceValue resourceValue)
            {
                value = resourceValue.DisplayValue;
            }

            if (value == null)
            {
                return false;
            }

            var valueAsString = Domain.Core.Common.PrimitiveValueConverter.ConvertToString(value);
            // An empty path is accepted so the property can be cleared.
            if (string.IsNullOrEmpty(valueAsString))
            {
                return true;
            }

            if (!File.Exists(valueAsString))
            {
                errorKey = "ERROR_MESSAGE_INVALID_PATH";
                return false;
            }

            // Upper-casing makes the check case-insensitive: "root.Cer" becomes ".CER" and is
            // accepted in certificate mode.
            var extension = Path.GetExtension(valueAsString)?.ToUpperInvariant();
            var isValidFile = Parent?.Name == NoOfCertificationPropertyName
                ? extension == ".DER" || extension == ".CER"
                : extension == ".CRL";

            if (!isValidFile)
            {
                errorKey = "ERROR_MESSAGE_INVALID_PATH";
                return false;
            }

            var isUsed = IsCertificateAlreadyInUse(valueAsString);
            if (isUsed)
            {
                errorKey = Parent?.Name == NoOfCertificationPropertyName
                    ? "ERROR_MESSAGE_DUPLICATE_CERTIFICATE_USED" 
                    : "ERROR_MESSAGE_DUPLICATE_CRL_USED";
                return false;
            }

            return true;
        }

        private bool IsCertificateAlreadyInUse(string filePath)
        {
            var resourceProviderService = GetResourceProviderService() ?? throw new InvalidOperationException("ResourceProviderService is not found");
            var fileHash = resourceProviderService.GetFileHash(filePath);

            foreach (var propertyObject in Context.PropertyObjects)
            {
                var hasCertificate = propertyObject.EnumerateAllProperties()
                    .Any(x => x.FullName != Context.FullName && 
                              x.GetValue() is ResourceValue prop &&
                              prop.Type == ResourceType.NonProjectResource &&
                              prop.Value != null &&
                              prop.Value.Equals(fileHash));

                if (hasCertificate)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
