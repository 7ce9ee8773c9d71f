namespace Domain.Core.SystemArchitecture
{
    using System.Collections.Generic;
    using Domain.Core.TargetManagement;

    /// <summary>The panel catalogue: the series, their models and what a model's panel offers.</summary>
    public interface ITargetProvider
    {
        IEnumerable<IDisplayInfo> GetSeries();

        IDisplayInfo GetSeriesDisplayInfo(string seriesName);

        IEnumerable<IDisplayInfo> GetTargetModels(string seriesName);

        IDisplayInfo GetModelDisplayInfo(string seriesName, string modelName);

        TargetDeviceInfo GetTargetDeviceInfo(string seriesName, string modelName);
    }

    /// <summary>Which panel models the designer may switch a project to.</summary>
    public interface ISupportedTargetProvider
    {
        bool CanSupportModel(string seriesName, string modelName);
    }
}
