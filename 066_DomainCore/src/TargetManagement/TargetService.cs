/*
 * Keeps the open project's target among the store's objects and moves it to another panel. Reading
 * takes the first target the store selects, a patch is applied as a batch of one, and a change
 * updates the target's series, model, orientation and resolution setting before copying the
 * catalogue's description of the model onto it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.SystemArchitecture;

namespace Domain.Core.TargetManagement
{
    /// <summary>The target of the open project, kept with the project's other objects.</summary>
    public class TargetService : StoreService, ITargetService
    {
        private readonly IDomainServiceProvider _domainServiceProvider;

        public TargetService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
            _domainServiceProvider = domainServiceProvider;
        }

        /// <summary>
        /// Null when the store holds no target.
        /// </summary>
        public Task<Target> GetCurrentTargetAsync() => Task.FromResult(Select<Target>(null).FirstOrDefault());

        public Task<ChangeInfoCollection> ApplyPatchAsync(IPatch<Target> patch, CancellationToken cancellationToken = default) =>
            ApplyPatchesAsync(new[] { patch }, cancellationToken);

        /// <summary>
        /// A fixed pair of rows, internal memory before SRAM, with no error marked.
        /// </summary>
        public Task<IList<StorageSize>> GetTargetStorageInfoAsync() =>
            Task.FromResult<IList<StorageSize>>(new List<StorageSize> { new StorageSize("DATABASE_STORAGE_INTERNAL"), new StorageSize("DATABASE_STORAGE_SRAM") });

        public Task<ChangeInfoCollection> ChangeTargetAsync(string series, string model, TargetResolution resolution) =>
            Change(new[] { resolution }, ChangeType.Update, (objects, chosen) =>
            {
                var target = objects.OfType<Target>().FirstOrDefault();
                // With no target among the objects, the callback returns null and sets nothing.
                if (target == null)
                {
                    return null;
                }

                target.Series = series;
                target.Model = model;
                target.Orientation = chosen.IsPortrait ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
                // The setting keeps the landscape text whatever the orientation, so a portrait 800
                // x 480 is stored as "800 x 480"; the orientation carries the swap.
                target.SetSetting("TargetInfo.Resolution", chosen.DisplayValue);
                // The target takes the panel catalogue's description of its model (a copy: the chosen resolution is the project's).
                var described = _domainServiceProvider.GetService<ITargetProvider>().GetTargetDeviceInfo(series, model);
                if (described != null)
                {
                    // A new object keeps the chosen resolution off the catalogue's cached
                    // description, though the lists it takes are the catalogue's own.
                    target.TargetDeviceInfo = new TargetDeviceInfo { TargetType = described.TargetType, TargetOS = described.TargetOS, Resolutions = described.Resolutions, Ports = described.Ports, Limits = described.Limits };
                }

                // A model the catalogue lacks keeps the earlier description, which still takes the
                // chosen resolution.
                if (target.TargetDeviceInfo != null)
                {
                    target.TargetDeviceInfo.Resolution = chosen;
                }

                return target;
            }, _ => new[] { "TargetInfo.Series", "TargetInfo.Model", "TargetInfo.Resolution" });
    }
}
