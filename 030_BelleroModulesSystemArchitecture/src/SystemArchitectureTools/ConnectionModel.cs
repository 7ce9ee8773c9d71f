/*
 * Drawable connection line whose points and port type raise change notifications for the canvas.
 */
using System.Windows;
using System.Windows.Media;
using Bellero.Infrastructure.Defines;

namespace Bellero.Modules.SystemArchitecture.SystemArchitectureTools
{
    public class ConnectionModel : DeviceBase
    {
        #region Fields

        private PointCollection connectionPoints;
        private ConnectionPortType connectionType;

        #endregion

        #region Properties

        /// <summary>
        /// PositionAndConnectionManager builds these points. Replacing the collection notifies
        /// bindings, but edits made inside the same collection do not pass through this setter.
        /// </summary>
        public PointCollection ConnectionPoints
        {
            get
            {
                return this.connectionPoints;
            }

            set
            {
                this.SetProperty(ref this.connectionPoints, value);
            }
        }

        /// <summary>
        /// ConnectionColorConverter reads this value to pick the line color.
        /// </summary>
        public ConnectionPortType ConnectionType
        {
            get
            {
                return this.connectionType;
            }

            set
            {
                this.SetProperty(ref this.connectionType, value);
            }
        }

        #endregion
    }
}
