/*
 * Adapts the target service for the screen editors. Resolution reads and writes go through to the
 * current target's device info, and data loading and saving are handed straight to the target
 * service. When there is no target or no device info, reads give null or an empty list and writes
 * are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services
{
    /// <summary>
    /// The screen editors' view of the current target's display: its selected resolution and the
    /// resolutions it offers, held by the target's device info; saved and restored through the
    /// target service.
    /// </summary>
    internal sealed class GraphicalTargetService : IGraphicalTargetService
    {
        private readonly ITargetService _targetService;

        public GraphicalTargetService(ITargetService targetService)
        {
            _targetService = targetService;
        }

        public ITargetResolution SelectedTarget
        {
            get { return _targetService.Target?.TargetDeviceInfo?.Resolution; }
            set
            {
                var deviceInfo = _targetService.Target?.TargetDeviceInfo;
                if (deviceInfo != null)
                {
                    deviceInfo.Resolution = value;
                }
            }
        }

        public IEnumerable<ITargetResolution> TargetResolutions
        {
            get { return _targetService.Target?.TargetDeviceInfo?.Resolutions ?? Enumerable.Empty<ITargetResolution>(); }
            set
            {
                var resolutions = _targetService.Target?.TargetDeviceInfo?.Resolutions;
                if (resolutions != null)
                {
                    // The new values are copied to a list before the clear, so passing the
                    // collection the getter returned refills it instead of emptying it
                    // mid-enumeration; a null value leaves the list empty.
                    var items = value?.ToList() ?? new List<ITargetResolution>();
                    resolutions.Clear();
                    items.ForEach(resolutions.Add);
                }
            }
        }

        public void InitializeData(IList<object> data)
        {
            _targetService.InitializeData(data);
        }

        public IDictionary<string, object> GetSaveDictionary()
        {
            return _targetService.GetSaveDictionary();
        }

        /// <summary>
        /// Dispose does nothing; the target service passed in is left as it is.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
