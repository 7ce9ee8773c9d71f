/*
 * A struct property editor item whose localization key depends on the application environment
 * service, which is resolved once in the constructor. LocalizationKey returns "PI_PROFACE_CONNECT"
 * when IsPelteTro is true and "PI_SECURE_CONNECT_ELBEVIA" otherwise.
 */
using Bellero.Core;
using Bellero.Core.PropertyInspector;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class CustomizedDisplayNameStructPropertyEditorItem : StructPropertyEditorItem
    {
        private readonly IAppEnvService _applicationService;
        public override string LocalizationKey
        {
            get
            {
                // The flag is read on every request, so the key follows the service's current
                // value.
                if (!_applicationService.IsPelteTro)
                {
                    return "PI_SECURE_CONNECT_ELBEVIA";
                }
                return "PI_PROFACE_CONNECT";
            }
        }

        public CustomizedDisplayNameStructPropertyEditorItem(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
            this._applicationService = UIServiceProvider.Instance.GetDomainService<IAppEnvService>();
        }
    }
}
