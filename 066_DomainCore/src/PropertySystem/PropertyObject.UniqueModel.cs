using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    public partial class PropertyObject : IUniqueModel
    {
    }
}
