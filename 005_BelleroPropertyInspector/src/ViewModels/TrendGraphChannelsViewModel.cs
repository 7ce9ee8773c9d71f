/*
 * Shows trend-graph channels as a growable structured list capped at 32 entries. Property
 * numbering starts at 1 when the presentation type is "TrendGraphChannel" and at 0 otherwise.
 * Labels are shifted so they always read from 1. Every add or remove publishes the new item count
 * on UpdateChannelDataSourceEvent.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.Infrastructure.Constants;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.PropertyInspector.Events;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{

  public class TrendGraphChannelsViewModel : StructListPropertyViewModel
  {

    #region private fields
    /// <summary>
    /// 1 when channel properties are numbered from 1, otherwise 0; used both for new property
    /// numbers and for label offsets.
    /// </summary>
    private int _startIndex;
    #endregion private fields

    #region public properties

    public override int MaximumCount => 32;

    #endregion public properties

    #region public constructors
    public TrendGraphChannelsViewModel(IProperty property, IUndoRedoGroup undoGroup,
      IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator,
      ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer,
      IUnityContainer unityContainer, PropertyInspectorMetadata rootMetadata)
      : base(property, undoGroup, graphicObj, focusManager,
        factoryAggregator, targetService,
        propertyMarkerContainer, unityContainer,
       rootMetadata, null, null, false)
    { }
    #endregion public constructors

    #region protected methods

    protected override void Initialize(Dictionary<string, object> initializationParameters)
    {
      _startIndex = (UIMetadata.PresentationType == "TrendGraphChannel") ? 1 : 0;
      // When a different parent property is handed in, it replaces the one this view model edits.
      UpdateParent = parentProperty =>
      {
        if (!Equals(Property, parentProperty))
        {
          Property = parentProperty;
        }
      };
      base.Initialize(initializationParameters);
    }

    protected override string DisplayText(IProperty prop)
    {
      const string defaultString = "Channel"; //"PI_CHANNEL"
      // Falls back to "Channel" when the localized lookup returns null.
      string display = (LocExtension.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly
           + "PI_CHANNEL") ?? defaultString);
      // The property name must parse as an integer or int.Parse throws; with numbering from 1,
      // name "3" gives "Channel 3", and with numbering from 0, name "2" gives "Channel 3".
      var name = string.Format(CultureInfo.InvariantCulture, display + " {0}",
        int.Parse(prop.Name, CultureInfo.InvariantCulture) + ((_startIndex == 1) ? 0 : 1));
      return name;
    }

    protected override void DecreaseItems()
    {
      base.DecreaseItems();
      // Published after the base has removed the item, so the count is the new total.
      EventAggregator.GetEvent<UpdateChannelDataSourceEvent>()?.Publish(Items.Count);
    }

    protected override void IncreaseItems()
    {
      base.IncreaseItems();
      // Published after the base has added the item, so the count is the new total.
      EventAggregator.GetEvent<UpdateChannelDataSourceEvent>()?.Publish(Items.Count);
    }

    protected override IProperty CreateProperty(IPropertyValue value, int? number = null)
    {
      // The caller's number is ignored; the next number is the item count plus the start index, so
      // three items numbered from 1 give 4.
      return base.CreateProperty(value, Items.Count + _startIndex);
    }

    #endregion protected methods
  }
}
