/*
 * Keeps the in-memory list of converter models and stores it as JSON in a Converters.dat file
 * inside a chosen folder. Create or Load sets that folder. Load reads the file, turns each
 * dictionary entry into a model through the converter factory and adds it via AddConverter, and
 * Save writes the collection back. Every change to the collection goes through
 * Converters_CollectionChanged, which publishes a data-changed event and, for added or removed
 * items that can validate themselves, an error-state event, so listeners learn of new or vanished
 * errors.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interfaces.Converter;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.Converter;
using Bellero.DomainLayer.Models.Events;
using Bellero.Utilities;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

namespace Bellero.DomainLayer.Connectors.Converter
{
    internal class ConverterDataConnector : IConverterDataConnector
    {
        private IConverterDataFactory _converterfactory;
        private IEventPublisher _eventPublisher;
        /// <summary>
        /// Full path of the data file; it stays null until Create or Load gets a non-empty folder.
        /// </summary>
        private string fileName;

        public ConverterObservableCollection Converters { get; set; }

        public ConverterDataConnector(IConverterDataFactory converterFactory, IEventPublisher eventPublisher)
        {
            _eventPublisher = eventPublisher;
            _converterfactory = converterFactory;
            Converters = new ConverterObservableCollection();
            // The handler is attached here, so items added during Load already raise the change
            // events.
            Converters.CollectionChanged += Converters_CollectionChanged;
        }

        /// <summary>
        /// Publishes the data-changed event for every kind of change. Only Add and Remove also send
        /// error-state events: CreateNew with the errors of each added validatable item and
        /// CreateOld with those of each removed one. OfType passes over items that do not implement
        /// IValidate.
        /// </summary>
        public void Converters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _eventPublisher.Publish(new ConverterServiceDataChangedArgs());
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var validatableItem in e.NewItems.OfType<Interface.Models.Validations.IValidate>())
                    {
                        _eventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew(validatableItem.GetErrors()));
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var validatableItem in e.OldItems.OfType<Interface.Models.Validations.IValidate>())
                    {
                        _eventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(validatableItem.GetErrors()));
                    }

                    break;
            }
        }

        private string FileName
        {
            get { return fileName; }
            // The setter takes a folder and stores it joined with the fixed file name, so a folder
            // "data" becomes "data" plus the path separator plus "Converters.dat".
            set { fileName = Path.Combine(value, "Converters.dat"); }
        }

        public void AddConverter(IConverterData converter)
        {
            Converters.Add(converter);
            // This binding event follows the collection-changed events that Add has already
            // raised.
            _eventPublisher.Publish(new ConverterModifiedBindingEvent(converter.Name, converter.Id));
        }

        public void Create(string path_)
        {
            // A null or empty path leaves the earlier file name as it was.
            if (string.IsNullOrEmpty(path_))
                return;

            FileName = path_;
        }

        public IConverterData FindById(int id)
        {
            Converters.TryFindItemById(id, out IConverterData converter);
            return converter;
        }

        public IConverterData FindByName(string name)
        {
            Converters.TryFindItemByName(name, out IConverterData converter);
            return converter;
        }

        /// <summary>
        /// With an empty path the file name from an earlier Create or Load is reused. If no name
        /// was set or the file does not exist, nothing is read and the current collection is
        /// returned. Entries of the JSON list that are not dictionaries are skipped.
        /// </summary>
        public IEnumerable<IConverterData> Load(string path_)
        {
            if (!string.IsNullOrEmpty(path_))
                FileName = path_;

            if (File.Exists(FileName))
            {
                var converterList = JsonHelper.Deserialize(File.ReadAllText(FileName)) as List<object>;
                if (converterList != null)
                {
                    foreach (var converterDict in converterList)
                    {
                        if (converterDict is Dictionary<string, object> converterDictionary)
                        {
                            var converterData = _converterfactory.CreateConverterModelFromData(converterDictionary, false);
                            // Loaded items go through AddConverter, so they raise the same events
                            // as converters added at run time.
                            AddConverter(converterData);
                        }
                    }
                }
            }

            // Removing the handler before adding it keeps exactly one subscription, however often
            // Load runs.
            InitializeSubscription();
            return Converters;
        }

        public bool RemoveConverter(IConverterData converter)
        {
            // Removal raises the collection-changed events but no binding event.
            return Converters.Remove(converter);
        }

        /// <summary>
        /// Writes the save dictionaries of the current Converters collection as JSON to FileName,
        /// replacing the file's content.
        /// </summary>
        public void Save(IEnumerable<IConverterData> elements)
        {
            elements = Converters;
            if (elements != null)
            {
                var convertersDictionary = elements.Select(item => item.GetSaveDictionary()).ToList();
                var serializedConverters = JsonHelper.Serialize(convertersDictionary, false);
                File.WriteAllText(FileName, serializedConverters);
            }
        }

        private void InitializeSubscription()
        {
            if (Converters != null)
            {
                Converters.CollectionChanged -= Converters_CollectionChanged;
                Converters.CollectionChanged += Converters_CollectionChanged;
            }
        }
    }
}
