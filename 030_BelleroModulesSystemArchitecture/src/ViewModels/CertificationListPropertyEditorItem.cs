/*
 * Edits certificate-related counts. A new count is accepted only if it stays consistent with a
 * sibling count under the same parent. The "NoOfCrl" item may not exceed "NoOfCertification", and
 * any other item using this class may not drop below "NoOfCrl". The Count setter first filters out
 * null, unchanged and out-of-range values. It then calls IsValidCount, which combines the base
 * check with CanChange. A rejected count shows a status notification and is not stored.
 */
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.PropertyInspector;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public sealed class CertificationListPropertyEditorItem : NumericListPropertyEditorItem
    {
        private const string CrlPropertyName = "NoOfCrl";

        public CertificationListPropertyEditorItem(PropertyEditorItemContext editorItemContext) : base(editorItemContext)
        {
        }
        
        public override int? Count
        {
            get => base.Count;
            set
            {
                int oldValue;
                // Nothing is applied unless both the new value and the current context value are
                // ints. A null count or a non-int context value is ignored without notice.
                if (value.HasValue && Context.Value is int v)
                {
                    oldValue = v;
                }
                else
                {
                    return;
                }

                int newCount = value.Value;
                if (newCount == oldValue)
                {
                    return;
                }

                // Out-of-range counts are dropped silently, while sibling mismatches below trigger
                // a notification.
                if (newCount < Min || value > Max)
                {
                    return;
                }

                if (!IsValidCount(newCount))
                {
                    UIServiceProvider.Instance.Resolve<IApplicationService>().StatusNotificationService
                        .ShowNotification("INFO_MESSAGE_MISMATCH_CERTIFICATE_COUNT");
                }
                else
                {
                    base.Count = newCount;
                }
            }
        }

        protected override bool IsValidCount(int newCount)
        {
            return base.IsValidCount(newCount) && CanChange(newCount);
        }

        private bool CanChange(int newCount)
        {
            // Without a parent that holds children, no change is allowed.
            if (!(Parent is PropertyEditorItemWithChildren parent))
            {
                return false;
            }
            // Example: with NoOfCertification at 3, setting NoOfCrl to 4 is refused and 3 is
            // accepted.
            if (Name == CrlPropertyName)
            {
                int noOfCertification = GetRelatedCurrentCount(parent, "NoOfCertification");
                return newCount <= noOfCertification;
            }

            // Example: with NoOfCrl at 2, lowering this count to 1 is refused.
            int noOfCrl = GetRelatedCurrentCount(parent, CrlPropertyName);
            return newCount >= noOfCrl;
        }

        private static int GetRelatedCurrentCount(PropertyEditorItemWithChildren parent, string propertyName)
        {
            // A missing or non-numeric sibling, or a null sibling count, is treated as 0.
            return (parent.Children.GetItem(propertyName) as NumericListPropertyEditorItem)?.Count ?? 0;
        }
    }
}
