/*
 * Edits a trend block script property whose value is a comma-separated string of numeric channel
 * ids, while the editor shows and returns channel names. ConvertToChannelNames and
 * ConvertToChannelIds translate between the two forms, with id 0 standing for every channel.
 * SelectedValues caches the name form; the cache is dropped when Value changes elsewhere or on
 * Refresh. Channels lists the names offered, built asynchronously from the channel count of the
 * trend block bound to the script block's "BlockTrend" property, and cleared on Refresh and
 * whenever the drop-down opens so it is reloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Shared.Extensions;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.Scripting;
using Domain.Core.ValidationSystem;
using Prism.Events;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    /// <summary>
    /// Represents property item which edits trend channel selection.
    /// </summary>
    public class BlockTrendChannelSelectionPropertyItem : BlockPopupEditorPropertyItem
    {
        private const string Channel = "Channel";
        /// <summary>
        /// Shown for id 0 and parsed back to it; also the fallback list when no bound trend block
        /// gives a channel count.
        /// </summary>
        private static readonly string[] AllChannels = { "All Channels" };

        private IList<string> _channels;
        private CachedValue<IEnumerable> _cachedValues;

        public IList<string> Channels
        {
            // The first read with no list starts the load and returns whatever the list holds
            // then, which may still be null; the load raises a Channels change once it sets the
            // list.
            get
            {
                if (_channels is null)
                {
                    UpdateChannelsAsync();
                }

                return _channels;
            }
        }

        public IEnumerable SelectedValues
        {
            get
            {
                if (_cachedValues is null)
                {
                    _cachedValues = CreateCache(ConvertToChannelNames(Value));
                }

                return _cachedValues.Value;
            }
            // The cache takes the selection as given before Value is written, and the change
            // notification sits in finally so it fires even if the write throws.
            set
            {
                var channelIds = ConvertToChannelIds(value);

                if (EqualsOrEmpty(Value, channelIds))
                {
                    return;
                }

                _cachedValues = CreateCache(value);

                try
                {
                    Value = channelIds;
                }
                finally
                {
                    OnPropertyChanged(nameof(SelectedValues));
                }
            }
        }

        public BlockTrendChannelSelectionPropertyItem(PropertyDefinition propertyDefinition, IProperty property, ScriptPropertyMetadata metadata)
            : base(propertyDefinition, property, metadata)
        {
        }

        protected override void OnSetValueCompletedOverride()
        {
            // When there is no cache or its names differ from those derived from Value, the cache
            // is dropped so the next read rebuilds it from Value.
            base.OnSetValueCompletedOverride();

            if (_cachedValues is null || !IsCollectionEqual(_cachedValues.Value, ConvertToChannelNames(Value)))
            {
                _cachedValues = null;
                OnPropertyChanged(nameof(SelectedValues));
            }
        }

        private static IEnumerable ConvertToChannelNames(object value)
        {
            // Non-string or empty values give null, which IsCollectionEqual treats as equal to an
            // empty selection.
            if (!(value is string serverChannels) || string.IsNullOrEmpty(serverChannels))
            {
                return null;
            }

            var channelsIndexesStr = serverChannels.Split(',');
            // A 0 anywhere overrides the other ids, e.g. "2,0" gives only "All Channels".
            if (channelsIndexesStr.Contains("0"))
            {
                return AllChannels;
            }

            // Unparsable parts become -1 and are dropped with zero and negatives; duplicates are
            // removed keeping first order, so "3,x,3,1" gives Channel3, Channel1.
            var channelsIndexes = channelsIndexesStr
                .Select(i => i.TryParseToInt32OrDefault(-1))
                .Where(i => i > 0)
                .Distinct();

            var channelNames = channelsIndexes.Select(i => $"{Channel}{i}").ToList();
            return channelNames;
        }

        /// <summary>
        /// Null gives null and input with no strings gives an empty string; names not of the form
        /// prefix plus positive number are skipped, so Channel2, Foo, Channel10 gives "2,10".
        /// </summary>
        private static string ConvertToChannelIds(IEnumerable selectedChannels)
        {
            if (selectedChannels is null)
            {
                return null;
            }

            StringBuilder? sb = null;
            foreach (string channelName in selectedChannels.OfType<string>())
            {
                // Returns at once, discarding any other selected names.
                if (channelName == AllChannels[0])
                {
                    return "0";
                }

                sb ??= new StringBuilder();

                if (channelName.Length > Channel.Length && channelName.Substring(Channel.Length).TryParseToInt32(out int channelId) && channelId > 0)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(',');
                    }

                    sb.Append(channelId);
                }
            }

            return sb?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Order matters and non-string items are ignored; null and an empty collection compare
        /// equal because both become empty sequences.
        /// </summary>
        private static bool IsCollectionEqual(IEnumerable collection1, IEnumerable collection2)
        {
            if (collection1 is null && collection2 is null)
            {
                return true;
            }

            return AsStringEnumerable(collection1).SequenceEqual(AsStringEnumerable(collection2));
        }

        private static IEnumerable<string> AsStringEnumerable(IEnumerable collection)
            => collection?.OfType<string>() ?? Enumerable.Empty<string>();

        public override void Refresh()
        {
            _channels = null;
            _cachedValues = null;

            base.Refresh();

            OnPropertyChanged(nameof(Channels));
            OnPropertyChanged(nameof(SelectedValues));
        }

        private async Task UpdateChannelsAsync()
        {
            // Only the first binding source is used, and the list is built only when it names both
            // a screen and an object.
            var blockTrendInfo = ScriptBlock.GetValue("BlockTrend")
                as Domain.Core.PropertySystem.BindingValue;
            var bindingParticipant = blockTrendInfo?.BindingSources?.FirstOrDefault();

            if (!(bindingParticipant is null)
                && bindingParticipant.ScreenId.HasValue
                && bindingParticipant.ObjectId.HasValue)
            {
                var screen = await ScreenDesignContext.Instance.ScreenDesignService.GetScreenAsync(bindingParticipant.ScreenId.Value).ConfigureAwait(true);
                var blockTrend = screen?.EnumerateSelfAndAllChildren().FirstOrDefault(b => b.UniqueId == bindingParticipant.ObjectId.Value);
                if (!(blockTrend is null))
                {
                    var serverChannels = blockTrend.GetProperty("Channels") as IListProperty;
                    int channelsCount = serverChannels?.Count ?? 0;

                    if (channelsCount > 0)
                    {
                        // For three channels this gives All Channels, Channel1, Channel2,
                        // Channel3, matching the ids ConvertToChannelIds parses.
                        _channels = new List<string>(channelsCount + 1) { AllChannels[0] };
                        _channels.AddRange(Enumerable.Range(1, channelsCount).Select(i => Channel + i));
                    }
                }
            }

            // Covers a missing binding, screen, element or Channels property, and a zero count.
            _channels ??= AllChannels;

            OnPropertyChanged(nameof(Channels));
        }

        protected override void OnDropDownOpenChanged()
        {
            // Closing changes nothing; opening clears and announces the list so the view reads
            // Channels again and a fresh load picks up the current channel count.
            if (!IsDropDownOpen)
            {
                // Do nothing if drop down is closed

                return;
            }

            _channels = null;
            OnPropertyChanged(nameof(Channels));
        }
    }
}
