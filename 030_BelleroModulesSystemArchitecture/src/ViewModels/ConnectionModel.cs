/*
 * Holds a drawn connection's route as a WPF PointCollection and its port type, raising change
 * notification through the inherited SetProperty. Only assigning a new collection notifies; this
 * setter does not observe edits made to the points of an existing collection.
 */
using System.Windows.Media;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class ConnectionModel : SavItem
    {
        private PointCollection _connectionPoints;
        private ConnectionPortType _connectionType;
        public PointCollection ConnectionPoints
        {
            get
            {
                return _connectionPoints;
            }
            set
            {
                this.SetProperty(ref _connectionPoints, value, "ConnectionPoints");
            }
        }

        public ConnectionPortType ConnectionType
        {
            get
            {
                return _connectionType;
            }
            set
            {

                this.SetProperty(ref _connectionType, value, "ConnectionType");
            }
        }
    }
}
