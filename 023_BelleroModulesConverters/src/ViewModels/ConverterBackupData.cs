/*
 * Backup data for converters in cut, copy and paste. It holds the converter ids and, when asked,
 * fetches the matching converters from the converter service as an asynchronous stream of property
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Bellero.Core.CutCopyPaste;
using Domain.Core.Common;
using Domain.Core.ConverterManagement;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.Converters.ViewModels
{
  public class ConverterBackupData : PropertyObjectBackupData
  {
    #region Fields

    private readonly IConverterService _converterService;

    #endregion

    public ConverterBackupData(IConverterService converterService, IList<Guid> ids = null)
    {
      _converterService = converterService;
      Ids = ids;

      // The property is a sealed override, so subclasses cannot override it further.
      ObjectType = ObjectType.Converter;
    }

    #region Properties

    public sealed override ObjectType ObjectType { get; set; }
    public override Dictionary<string, string> Metadata { get; set; }

    #region Methods

    #region Other

    public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default)
    {
      // Requests the converters with their additional data included.
      var options = new GetOptions
      {
        IncludeAdditionalData = true
      };

      return _converterService.GetByIdsAsync<Converter>(Ids, options, cancellationToken);
    }

    #endregion Other

    #endregion

    #endregion Properties
  }
} // namespace Bellero.Modules.Converters.ViewModels.ConverterBackupData.cs
