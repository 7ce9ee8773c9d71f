/*
 * Immutable pairing of a model's info with the text shown for it. Both values are set once in the
 * constructor and are only read afterwards.
 */
namespace Bellero.Modules.SystemArchitecture.Models
{
    using Domain.Core.SystemArchitecture;

    public class ModelDisplayInfo
    {
        public ModelDisplayInfo(ModelInfo modelInfo, string displayName)
        {
            this.ModelInfo = modelInfo;
            this.DisplayName = displayName;
        }

        public string DisplayName { get; }

        public ModelInfo ModelInfo { get; }
    }
}
