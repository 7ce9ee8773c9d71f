/*
 * The root node of the system architecture explorer, labelled with the current target's name. The
 * constructor starts UpdateTargetName without awaiting it. DisplayName is therefore null until the
 * target service answers, and a DisplayName change then refreshes the label. ToModel returns null
 * because no property object backs this node.
 */
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.ExplorerManagement;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.TargetManagement;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class TargetExplorerItem : ExplorerItemBase, ISystemArchitectureExplorerItem
    {
        #region ctor

        public TargetExplorerItem(IServiceClientFactory serviceFactory, ExplorerItemViewModelBase root, ExplorerNode parent)
            : base(root, parent)
        {
            _serviceFactory = serviceFactory;
            UpdateTargetName();
        }

        #endregion ctor

        #region ExplorerItemBase

        public override string DisplayName => _targetName;

        public override string IconName => "Target";

        #endregion ExplorerItemBase

        #region ISystemArchitectureExplorerItem

        public ObjectType ObjectType => ObjectType.Root;

        public PropertyObject ToModel() => null;

        #endregion ISystemArchitectureExplorerItem

        #region Private Fields

        private string _targetName;
        private readonly IServiceClientFactory _serviceFactory;

        #endregion Private Fields

        #region Public Methods

        public async Task UpdateTargetName()
        {
            // ConfigureAwait(true) resumes on the captured context, so the name is stored and the
            // change raised there.
            var target = await _serviceFactory.GetInstance<ITargetService>().GetCurrentTargetAsync().ConfigureAwait(true);
            _targetName = target.Name;
            this.OnPropertyChanged(nameof(DisplayName));
        }

        #endregion Public Methods
    }
}
