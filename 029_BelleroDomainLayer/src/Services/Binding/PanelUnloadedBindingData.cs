namespace Bellero.DomainLayer.Services.Binding
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text.RegularExpressions;
	using Bellero.DomainLayer;
	using Bellero.DomainLayer.Interface;
	using Bellero.DomainLayer.Interface.EventHandlers;
	using Bellero.DomainLayer.Interface.Helpers;
	using Bellero.DomainLayer.Interface.Models;
	using Bellero.DomainLayer.Interface.Models.Binding;
	using Bellero.DomainLayer.Interface.Models.DataLogging;
	using Bellero.DomainLayer.Interface.Models.Language;
	using Bellero.DomainLayer.Interface.Models.ScreenDesign;
	using Bellero.DomainLayer.Interface.Models.Variable;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.DomainLayer.Interface.Services.Binding;
	using Bellero.DomainLayer.Interface.Services.Resource;
	using Bellero.DomainLayer.Interface.Services.Variable;
	using Bellero.DomainLayer.Models.Binding.Alarm;
	using Bellero.DomainLayer.Models.Binding.Converter;
	using Bellero.DomainLayer.Models.Binding.DataLogging;
	using Bellero.DomainLayer.Models.Binding.GraphicObject;
	using Bellero.DomainLayer.Models.Binding.LanguageTable;
	using Bellero.DomainLayer.Models.Binding.Recipe;
	using Bellero.DomainLayer.Models.Binding.Target;
	using Bellero.DomainLayer.Models.Binding.Variable;
	using Bellero.DomainLayer.Services.Variable;
	using Bellero.Infrastructure.Helpers;
	using Bellero.SharedInterfaces.Interfaces;
	using Bellero.Utilities;

	/// <summary>
	/// Unloaded Panel binding data where it contains the subscriber events for all the binding information
	/// </summary>
	/// <seealso cref="IPanelUnloadedBindingData" />
	public class PanelUnloadedBindingData : IPanelUnloadedBindingData, IDisposable
	{
		/// <summary>
		/// The event handler instance
		/// </summary>
		private readonly IServiceEventHandler _eventHandler;

		/// <summary>
		/// The target service
		/// </summary>
		private readonly ITargetService targetService;

		/// <summary>
		/// The converter modified token
		/// </summary>
		private IEventSubscriptionToken converterModifiedToken;

		/// <summary>
		/// The converter removed token
		/// </summary>
		private IEventSubscriptionToken converterRemovedToken;

		/// <summary>
		/// GraphicObject collection
		/// </summary>
		private Dictionary<BindingSourceKeyValuePair, Dictionary<string, List<Guid>>>
			GraphicObjectSourceCollection;

		/// <summary>
		/// The graphic object target collection
		/// </summary>
		private Dictionary<BindingSourceKeyValuePair, Dictionary<string, List<GraphicObjectBindingTarget>>>
			graphicObjectTargetCollection;

		/// <summary>
		/// The language source collection
		/// </summary>
		private Dictionary<BindingSourceKeyValuePair, List<Guid>> languageSourceCollection;

		/// <summary>
		/// The language text added token
		/// </summary>
		private IEventSubscriptionToken languageTextAddedToken;

		/// <summary>
		/// The language text deleted token
		/// </summary>
		private IEventSubscriptionToken languageTextDeletedToken;

		/// <summary>
		/// The logging group added token
		/// </summary>
		private IEventSubscriptionToken loggingGroupAddedToken;

		/// <summary>
		/// The logging group removed token
		/// </summary>
		private IEventSubscriptionToken loggingGroupRemovedToken;

		/// <summary>
		/// The target renamed token
		/// </summary>
		private IEventSubscriptionToken targetRenamedToken;

		/// <summary>
		/// The variable data type changed token
		/// </summary>
		private IEventSubscriptionToken variableDataTypeChangedToken;

		/// <summary>
		/// The variable deleted token
		/// </summary>
		private IEventSubscriptionToken variableDeletedToken;

		/// <summary>
		/// The variable folder renamed token
		/// </summary>
		private IEventSubscriptionToken variableFolderRenamedToken;

		/// <summary>
		/// The variable identifier changed token
		/// </summary>
		private IEventSubscriptionToken variableIdChangedToken;

		/// <summary>
		/// The variable import complete token
		/// </summary>
		private IEventSubscriptionToken variableImportCompleteToken;

		/// <summary>
		/// The variable invalid renamed token
		/// </summary>
		private IEventSubscriptionToken variableInvalidRenamedToken;

		/// <summary>
		/// The variable modified token
		/// </summary>
		private IEventSubscriptionToken variableModifiedToken;

		/// <summary>
		/// The variable type name changed token
		/// </summary>
		private IEventSubscriptionToken variableTypeNameChangedToken;

		/// <summary>
		/// Child implementation for Recipe Ingredient
		/// </summary>
		private readonly RecipeIngredientUnloadedBindingData recipeIngredientUnloadedBindingData;

		/// <summary>
		/// Child implementation for Alarm bindings
		/// </summary>
		private AlarmPanelUnloadedBinding alarmPanelUnloadedBinding;

		#region IUnloadedPanelBindingData implementation

		/// <summary>
		/// Gets the source collection of the alarm binding. It contains the alarm group and alarm records and the panel
		/// id which they are bound to.
		/// </summary>
		/// <value>
		/// The alarm source collection.
		/// </value>
		public Dictionary<AlarmRecordBindingSourceKeyValuePair, List<Guid>> AlarmSourceCollection { get; }

		/// <summary>
		/// Gets or sets the binding source mapper which contains when source binding objects
		/// Guid as key and bind binding source object as value
		/// </summary>
		/// <value>
		/// The binding source mapper.
		/// </value>
		public Dictionary<BindingSourceKeyValuePair, Dictionary<Guid, IBindingSource>> BindingSourceMapper { get; set; }

		/// <summary>
		/// The converter source collection. It contains the converter name and id and the panel
		/// id which they are bound to.
		/// </summary>
		public Dictionary<BindingSourceKeyValuePair, List<Guid>> ConverterSourceCollection;

		/// <summary>
		/// Gets the event handler.
		/// </summary>
		/// <value>
		/// The event handler.
		/// </value>
		public IServiceEventHandler EventHandler => DomainServiceLocator.Default.Resolve<IServiceEventHandler>();

		/// <summary>
		/// The data logging source collection. It contains the LoggingGroupData and the panel
		/// id which they are bound to.
		/// </summary>
		public Dictionary<BindingSourceKeyValuePair, List<Guid>> DataLoggingSourceCollection;

		/// <summary>
		/// Gets the graphic object target collection which contains the panel id as key
		/// and graphic object binding target as value
		/// </summary>
		/// <value>
		/// The graphic object target collection.
		/// </value>

		public IReadOnlyDictionary<BindingSourceKeyValuePair, Dictionary<string, List<GraphicObjectBindingTarget>>>
			GraphicObjectTargetCollection => graphicObjectTargetCollection;

		/// <summary>
		/// Gets the recipe ingredient source collection. It contains the recipe family, group and ingredient and the panel
		/// and id which they are bound to.
		/// </summary>
		/// <value>
		/// The recipe ingredient source collection.
		/// </value>
		public Dictionary<RecipeBindingSourceKeyValuePair, List<Guid>> RecipeIngredientSourceCollection { get; }

		/// <summary>
		/// The target source collection. It contains the source name and id (CurrentTarget) and the panel
		/// id which they are bound to.
		/// </summary>
		public Dictionary<BindingSourceKeyValuePair, List<Guid>> TargetSourceCollection;

		/// <summary>
		/// The variable source collection. It contains the variable name and id and the panel
		/// id which they are bound to.
		/// </summary>
		public Dictionary<BindingSourceKeyValuePair, List<Guid>> VariableSourceCollection;

		#endregion IUnloadedPanelBindingData implementation

		/// <summary>
		/// The resource service
		/// </summary>
		private IResourceService resourceService => DomainServiceLocator.Default.Resolve<IResourceService>();

		#region IUnloadedPanelBindingData implementation

		/// <summary>
		/// Initializes a new instance of the <see cref="PanelUnloadedBindingData" /> class.
		/// </summary>
		/// <param name="eventHandler">The event handler.</param>
		public PanelUnloadedBindingData(IServiceEventHandler eventHandler)
		{
			_eventHandler = eventHandler;
			this.BindingSourceMapper =
				new Dictionary<BindingSourceKeyValuePair, Dictionary<Guid, IBindingSource>>(
					new GraphicPairCollectionComparer());
			this.VariableSourceCollection =
				new Dictionary<BindingSourceKeyValuePair, List<Guid>>(new VariablePairCollectionComparer());
			this.TargetSourceCollection =
				new Dictionary<BindingSourceKeyValuePair, List<Guid>>(new VariablePairCollectionComparer());
			this.ConverterSourceCollection =
				new Dictionary<BindingSourceKeyValuePair, List<Guid>>(new VariablePairCollectionComparer());
			this.graphicObjectTargetCollection =
				new Dictionary<BindingSourceKeyValuePair, Dictionary<string, List<GraphicObjectBindingTarget>>>(
					new GraphicPairCollectionComparer());
			this.languageSourceCollection =
				new Dictionary<BindingSourceKeyValuePair, List<Guid>>(new VariablePairCollectionComparer());
			this.RecipeIngredientSourceCollection =
				new Dictionary<RecipeBindingSourceKeyValuePair, List<Guid>>(new RecipePairCollectionComparer());
			this.DataLoggingSourceCollection =
				new Dictionary<BindingSourceKeyValuePair, List<Guid>>(new VariablePairCollectionComparer());
			this.AlarmSourceCollection =
				new Dictionary<AlarmRecordBindingSourceKeyValuePair, List<Guid>>(new AlarmBindingSourceComparer());
			this.GraphicObjectSourceCollection =
				new Dictionary<BindingSourceKeyValuePair, Dictionary<string, List<Guid>>>(
					new VariablePairCollectionComparer());
			this.targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
			this.SubscribeBindingEvents(eventHandler);
			recipeIngredientUnloadedBindingData = new RecipeIngredientUnloadedBindingData(this);
			this.alarmPanelUnloadedBinding = new AlarmPanelUnloadedBinding(this);
		}

		/// <summary>
		/// Updates the data logging collection after group removal.
		/// </summary>
		/// <param name="loggingInfo">The logging information.</param>
		public void UpdateDataLoggingSourceOnRemove(Dictionary<int, string> loggingInfo)
		{
			foreach (KeyValuePair<int, string> kvp in loggingInfo)
			{
				this.UpdateSourceOnRemove(kvp.Key, kvp.Value, this.DataLoggingSourceCollection, "Name", "Expression");
			}
		}

		/// <summary>
		/// Deletes the graphic source.
		/// </summary>
		/// <param name="screenId">The screen identifier.</param>
		/// <param name="oldName">The old name.</param>
		/// <param name="panelType">Type of the panel.</param>
		/// <param name="source">The source.</param>
		private void DeleteGraphicSource(int screenId, string oldName, string panelType,
			IPropertyObject source)
		{
			if (source is IScreen || source is IScreenFolderModel)
			{
				this.UpdateSourceOnRemove(screenId, panelType, this.GraphicObjectSourceCollection, "Name",
					"Expression");
			}
		}

		/// <summary>
		/// Deletes the language source.
		/// </summary>
		/// <param name="ids">The ids.</param>
		private void DeleteLanguageSource(IEnumerable<long> ids)
		{
			foreach (var id in ids)
			{
				var oldName = id.ToString(CultureInfo.InvariantCulture);
				var tempId = Convert.ToInt32(id);
				this.UpdateSourceOnRemove(tempId, oldName, this.languageSourceCollection, "Name", "Expression");
			}
		}

		/// <summary>
		/// Subscribes the binding events.
		/// </summary>
		/// <param name="eventHandler">The event handler.</param>
		private void SubscribeBindingEvents(IServiceEventHandler eventHandler)
		{
			this.SubscribeVariableBindingEvents(eventHandler);
			this.SubscribeGraphicalBindingEvents(eventHandler);

			this.loggingGroupAddedToken =
				eventHandler?.Subscribe<LoggingGroupAddedBindingEvent>(x =>
					{
						this.UpdateLoggingSourceOnRename(x.EventArgs, this.DataLoggingSourceCollection, "Name",
							"Expression");
					});
			this.loggingGroupRemovedToken =
				eventHandler?.Subscribe<LoggingGroupRemovedBindingEvent>(
					x => { this.UpdateDataLoggingSourceOnRemove(x.EventArgs); });
			this.targetRenamedToken =
				eventHandler?.Subscribe<TargetRenamedEvent>(x =>
					{
						this.UpdateSourceOnRename(x.NewName, x.Id, this.TargetSourceCollection, "Name",
							"Expression");
					});
			this.converterRemovedToken =
				eventHandler?.Subscribe<ConverterRemoveBindingEvent>(x =>
					{
						this.UpdateConverterSourceInfo(x.EventArgs);
					});
			this.converterModifiedToken =
				eventHandler?.Subscribe<ConverterModifiedBindingEvent>(x =>
					{
						this.UpdateSourceOnRename(x.NewName, x.Id, this.ConverterSourceCollection,
							"ConverterName", "Expression");
					});
			this.languageTextDeletedToken =
				eventHandler?.Subscribe<LanguageTextDeletedEvent>(x => { this.DeleteLanguageSource(x.EventArgs); });
			this.languageTextAddedToken =
				eventHandler?.Subscribe<LanguageTextAddedEvent>(x => { this.UpdateLanguageSource(x.EventArgs); });
		}

		/// <summary>
		/// Subscribes the graphical binding events.
		/// </summary>
		/// <param name="eventHandler">The event handler.</param>
		private void SubscribeGraphicalBindingEvents(IServiceEventHandler eventHandler)
		{
			_eventHandler?.Subscribe<ScreenServiceObjectDeletedArgs>(x =>
				{
					this.DeleteGraphicSource(x.ScreenId, x.OldName, x.PanelType, x.Source);
				});
		}

		/// <summary>
		/// Subscribes the variable binding events.
		/// </summary>
		/// <param name="eventHandler">The event handler.</param>
		private void SubscribeVariableBindingEvents(IServiceEventHandler eventHandler)
		{
			this.variableDeletedToken =
				eventHandler?.Subscribe<VariableRemoveBindingEvent>(x =>
					{
						this.UpdateVariableSourceInfo(x.EventArgs);
					});
			this.variableModifiedToken =
				eventHandler?.Subscribe<VariableModifiedBindingEvent>(x =>
					{
						this.UpdateVariableSourceOnRename(x.NewName, x.Id);
					});
			this.variableDataTypeChangedToken =
				eventHandler?.Subscribe<VariableDataTypeModifiedBindingEvent>(x =>
					{
						this.UpdateVariableSourceOnDataTypeChange(x.Id);
					});
			this.variableIdChangedToken =
				eventHandler?.Subscribe<VariableIdChangedBindingEvent>(x =>
					{
						this.UpdateVariableId(x.OldId, x.NewId);
					});
			this.variableTypeNameChangedToken =
				eventHandler?.Subscribe<VariableTypeNameChangedEvent>(x =>
					{
						this.UpdateSourceOnVarTypeRename(x.OldName, x.NewName);
					});
			this.variableImportCompleteToken =
				eventHandler?.Subscribe<VariableImportComplete>(x =>
					{
						this.UpdateSourceOnVariableImported();
					});
			this.variableInvalidRenamedToken =
				eventHandler?.Subscribe<VariableInvalidRenameEvent>(x =>
					{
						this.UpdateSourceOnRemove(x.Id, x.OldName, this.VariableSourceCollection, "VariableName",
							"Expression");
					});
			this.variableFolderRenamedToken =
				eventHandler?.Subscribe<VariableFolderRenamedEvent>(x =>
					{
						this.UpdateSourceOnRenameFolder(x.OldName, x.EventArgs.Name, x.EventArgs.ID);
					});
		}

		/// <summary>
		/// Updates the language source.
		/// </summary>
		/// <param name="eventArgs">The event arguments.</param>
		private void UpdateLanguageSource(IEnumerable<object> eventArgs)
		{
			foreach (var item in eventArgs)
			{
				if (this.languageSourceCollection != null && item is ILanguageText textItem)
				{
					this.UpdateSourceOnRename(textItem.Id.ToString(CultureInfo.InvariantCulture), textItem.Id,
						this.languageSourceCollection, "Name", "Expression");
				}
			}
		}

		/// <summary>
		/// Updates the logging source on rename.
		/// </summary>
		/// <param name="groups">The groups.</param>
		/// <param name="dataLoggingSourceCollection">The data logging source collection.</param>
		/// <param name="name">The name.</param>
		/// <param name="expression">The expression.</param>
		private void UpdateLoggingSourceOnRename(IEnumerable<ILoggingGroup> groups,
			Dictionary<BindingSourceKeyValuePair, List<Guid>> dataLoggingSourceCollection, string name,
			string expression)
		{
			foreach (var group in groups)
			{
				this.UpdateSourceOnRename(group.Name, group.Id, dataLoggingSourceCollection, name, expression);
			}
		}

		/// <summary>
		/// Updates the source on remove.
		/// </summary>
		/// <param name="id">The screen identifier.</param>
		/// <param name="name">The old name.</param>
		/// <param name="collection">The collection.</param>
		/// <param name="nameKey">The name key.</param>
		/// <param name="idKey">The identifier key.</param>
		private void UpdateSourceOnRemove(int id, string name,
			Dictionary<BindingSourceKeyValuePair, Dictionary<string, List<Guid>>> collection, string nameKey,
			string idKey)
		{
			var pair = new BindingSourceKeyValuePair { Id = id, Name = name };

			if (collection != null && collection.ContainsKey(pair))
			{
				collection.Remove(pair);
			}
		}

		/// <summary>
		/// Updates the source on remove.
		/// </summary>
		/// <param name="id">The screen identifier.</param>
		/// <param name="name">The old name.</param>
		/// <param name="collection">The collection.</param>
		/// <param name="nameKey">The name key.</param>
		/// <param name="idKey">The identifier key.</param>
		private void UpdateSourceOnRemove(int id, string name, Dictionary<BindingSourceKeyValuePair, List<Guid>> collection,
			string nameKey, string idKey)
		{
			var pair = new BindingSourceKeyValuePair { Id = id };

			if (collection != null && collection.ContainsKey(pair))
			{
				var guids = collection[pair];
				foreach (var item in guids)
				{
					foreach (var bindingMapper in this.BindingSourceMapper)
					{
						var screenSourceMap = this.BindingSourceMapper[bindingMapper.Key];

						if (screenSourceMap.ContainsKey(item) && screenSourceMap[item] != null)
						{
							var bindingSource = screenSourceMap[item];
							if (bindingSource.SourceValue != null)
							{
								var sourceValue =
									bindingSource.SourceValue
									.ToDictionary();
								sourceValue[nameKey] = name;
								sourceValue[idKey] = -1;
								bindingSource.SetSourceValue(sourceValue);
							}
						}
					}
				}

				collection.Remove(pair);
				pair.Name = name;
				pair.Id = -1;
				collection[pair] = guids;
			}
		}

		/// <summary>
		/// Updates the source on rename.
		/// </summary>
		/// <param name="newName">The name.</param>
		/// <param name="id">The identifier.</param>
		/// <param name="collection">The collection.</param>
		/// <param name="nameKey">The name key.</param>
		/// <param name="idKey">The identifier key.</param>
		/// <param name="oldName">The old name.</param>
		private void UpdateSourceOnRename(string newName, int id,
			Dictionary<BindingSourceKeyValuePair, List<Guid>> collection, string nameKey, string idKey,
			string oldName = "")
		{
			BindingSourceKeyValuePair variablePair;

			if (!string.Equals(oldName, string.Empty))
			{
				variablePair = new BindingSourceKeyValuePair { Id = -1, Name = oldName ?? string.Empty };
			}
			else
			{
				variablePair = new BindingSourceKeyValuePair { Id = -1, Name = newName ?? string.Empty };
			}

			this.UpdateVariableSourceCollection(variablePair, collection, id, idKey, nameKey, newName);

			// if the variable is an array like name1[2], if the variable is unloaded then the screen will be saved
			// with the name for e.g. name1 so that when the variable is loaded back it has to consider the array. To handle that
			// this additional code is wrriten.

			if (!string.IsNullOrEmpty(newName) && newName.Contains("["))
			{
				var arrayName = VariableService.GetDefaultArrayPath(newName, int.MaxValue, false);
				variablePair = new BindingSourceKeyValuePair { Id = -1, Name = arrayName ?? string.Empty };
				this.UpdateVariableSourceCollection(variablePair, collection, id, idKey, nameKey, newName);
			}
		}

		/// <summary>
		/// Updates the source on rename of folder.
		/// </summary>
		/// <param name="oldName">The old name.</param>
		/// <param name="name">The name.</param>
		/// <param name="id">The identifier.</param>
		private void UpdateSourceOnRenameFolder(string oldName, string name, int id)
		{
			if (ValidationHelper.NameValidation(name) || !string.Equals(Helpers.NameValidationHelper.IsValidMultiByteName(name), string.Empty))
			{
				foreach (var variable in this.targetService.VariableService.GetVariablesFromFolder(id))
				{
					var previousName = variable.FullName;
					var startIndex = previousName.IndexOf(name, StringComparison.CurrentCulture);
					var endIndex = previousName.IndexOf(name, StringComparison.CurrentCulture) + name.Length;
					previousName = previousName.Replace(previousName.Substring(startIndex, endIndex - startIndex), oldName);
					this.UpdateSourceOnRemove(variable.Id, previousName, this.VariableSourceCollection, "VariableName", "Expression");
				}
			}
		}

		/// <summary>
		/// Updates the source on variable imported.
		/// </summary>
		private void UpdateSourceOnVariableImported()
		{
			if (this.VariableSourceCollection != null)
			{
				List<BindingSourceKeyValuePair> pairs = new List<BindingSourceKeyValuePair>();
				List<Dictionary<BindingSourceKeyValuePair, List<Guid>>> temporaryCollection = new List<Dictionary<BindingSourceKeyValuePair, List<Guid>>>();

				foreach (var item in this.VariableSourceCollection)
				{
					if (item.Key.Id == -1)
					{
						var temporaryKeyPair = new BindingSourceKeyValuePair { Id = -1, Name = item.Key.Name };

						#pragma warning disable TcAnalysis5036 // ArgumentCheckAnalyzer
						var variable = this.targetService.VariableService.FindByName(item.Key.Name);
						#pragma warning restore TcAnalysis5036 // ArgumentCheckAnalyzer
						if (variable != null)
						{
							foreach (var bindingGuid in item.Value)
							{
								foreach (var bindingMapper in this.BindingSourceMapper)
								{
									var screenSourceMap = this.BindingSourceMapper[bindingMapper.Key];

									if (screenSourceMap.ContainsKey(bindingGuid) && screenSourceMap[bindingGuid] != null)
									{
										var bindingSource = screenSourceMap[bindingGuid];
										if (bindingSource.SourceValue != null)
										{
											var sourceValue =
												bindingSource.SourceValue
												.ToDictionary();
											sourceValue["Expression"] = variable.Id;
											bindingSource.SetSourceValue(sourceValue);
										}
									}

									pairs.Add(temporaryKeyPair);
									var varPair = new BindingSourceKeyValuePair() { Id = variable.Id };
									var tempCollection = new Dictionary<BindingSourceKeyValuePair, List<Guid>>();
									tempCollection.Add(varPair, item.Value);
									temporaryCollection.Add(tempCollection);
								}
							}
						}
					}
					else
					{
						foreach (var bindingGuid in item.Value)
						{
							foreach (var bindingMapper in this.BindingSourceMapper)
							{
								var screenSourceMap = this.BindingSourceMapper[bindingMapper.Key];

								if (screenSourceMap.ContainsKey(bindingGuid)&& screenSourceMap[bindingGuid] != null)
								{
									var bindingSource = screenSourceMap[bindingGuid];
									if(bindingSource.SourceValue != null)
									{
										var sourceValue =
											bindingSource.SourceValue
											.ToDictionary();
										bindingSource.SetSourceValue(sourceValue);
									}
								}
							}
						}
					}
				}

				foreach (var key in pairs)
				{
					if (this.VariableSourceCollection.ContainsKey(key))
					{
						this.VariableSourceCollection.Remove(key);
					}
				}

				foreach (var collection in temporaryCollection)
				{
					foreach (var tempCollection in collection)
					{
						if (!this.VariableSourceCollection.ContainsKey(tempCollection.Key))
						{
							this.VariableSourceCollection.Add(tempCollection.Key, tempCollection.Value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Updates the source on variable type rename.
		/// </summary>
		/// <param name="oldName">The old name.</param>
		/// <param name="newName">The new name.</param>
		private void UpdateSourceOnVarTypeRename(string oldName, string newName)
		{
			if (this.VariableSourceCollection != null)
			{
				IVariable newVariable = this.targetService.VariableService.FindByName(newName);
				if (newVariable != null)
				{
					this.UpdateSourceOnRename(newName, newVariable.Id, this.VariableSourceCollection, "VariableName",
						"Expression", oldName);
				}
			}
		}

		/// <summary>
		/// Updates the variable identifier.
		/// </summary>
		/// <param name="oldId">The old identifier.</param>
		/// <param name="newId">The new identifier.</param>
		private void UpdateVariableId(int oldId, int newId)
		{
			var variablePair = new BindingSourceKeyValuePair { Id = oldId };
			this.UpdateVariableSource(newId, variablePair);
		}

		/// <summary>
		/// Updates the variable source.
		/// </summary>
		/// <param name="newId">The new identifier.</param>
		/// <param name="variablePair">The variable pair.</param>
		private void UpdateVariableSource(int newId, BindingSourceKeyValuePair variablePair)
		{
			if (this.VariableSourceCollection != null && this.VariableSourceCollection.ContainsKey(variablePair))
			{
				var guids = this.VariableSourceCollection[variablePair];
				foreach (var item in guids)
				{
					foreach (var bindingMapper in this.BindingSourceMapper)
					{
						var screenSourceMap = this.BindingSourceMapper[bindingMapper.Key];

						if (screenSourceMap.ContainsKey(item) && screenSourceMap[item] != null)
						{
							var bindingSource = screenSourceMap[item];
							if (bindingSource.SourceValue != null)
							{
								var sourceValue =
									bindingSource.SourceValue
										.ToDictionary();
								sourceValue["Expression"] = newId;
								bindingSource.SetSourceValue(sourceValue);
							}
						}
					}
				}

				if (variablePair.Id != newId)
				{
					this.VariableSourceCollection.Remove(variablePair);
					var pair = new BindingSourceKeyValuePair { Id = newId };
					this.VariableSourceCollection[pair] = guids;
				}
			}
		}

		/// <summary>
		/// Updates the variable source collection.
		/// </summary>
		/// <param name="bindingPair">The binding pair.</param>
		/// <param name="collection">The collection.</param>
		/// <param name="id">The identifier.</param>
		/// <param name="idKey">The identifier key.</param>
		/// <param name="nameKey">The name key.</param>
		/// <param name="newName">The new name.</param>
		private void UpdateVariableSourceCollection(BindingSourceKeyValuePair bindingPair,
			Dictionary<BindingSourceKeyValuePair, List<Guid>> collection, int id, string idKey, string nameKey,
			string newName)
		{
			if (collection != null && collection.ContainsKey(bindingPair))
			{
				var guids = collection[bindingPair];
				foreach (var item in guids)
				{
					foreach (var bindingMapper in this.BindingSourceMapper)
					{
						var screenSourceMap = this.BindingSourceMapper[bindingMapper.Key];

						if (screenSourceMap.ContainsKey(item) && screenSourceMap[item] != null)
						{
							var bindingSource = screenSourceMap[item];
							if (bindingSource.SourceValue != null)
							{
								var sourceValue =
									bindingSource.SourceValue.ToDictionary();
								sourceValue[nameKey] = newName;
								sourceValue[idKey] = id;
								bindingSource.SetSourceValue(sourceValue);
							}
						}
					}
				}

				collection.Remove(bindingPair);
				var pair = new BindingSourceKeyValuePair { Id = id };
				MergeGuids(collection, pair, guids);
			}
		}

		/// <summary>
		/// Stores the guids under the pair, added to the list that the pair already holds.
		/// </summary>
		private static void MergeGuids(Dictionary<BindingSourceKeyValuePair, List<Guid>> collection,
			BindingSourceKeyValuePair pair, List<Guid> guids)
		{
			if (collection.TryGetValue(pair, out var existingGuids) && existingGuids != null && !ReferenceEquals(existingGuids, guids))
			{
				existingGuids.AddRange(guids.Where(g => !existingGuids.Contains(g)).ToList());
			}
			else
			{
				collection[pair] = guids;
			}
		}

		/// <summary>
		/// Updates the variable source on data type change.
		/// </summary>
		/// <param name="id">The identifier.</param>
		private void UpdateVariableSourceOnDataTypeChange(int id)
		{
			var variablePair = new BindingSourceKeyValuePair { Id = id };
			this.UpdateVariableSource(id, variablePair);
		}

		/// <summary>
		/// Updates the variable source on rename.
		/// </summary>
		/// <param name="newName">The new name.</param>
		/// <param name="id">The identifier.</param>
		private void UpdateVariableSourceOnRename(string newName, int id)
		{
			var variable = this.targetService.VariableService?.FindById(id);
			if (variable != null)
			{
				this.UpdateSourceOnRename(newName, id, this.VariableSourceCollection, "VariableName", "Expression");
			}
		}
		#endregion IUnloadedPanelBindingData implementation

		/// <summary>
		/// Changes the binding source.
		/// </summary>
		public void ChangeBindingSource()
		{
			this.ChangeIndirectBindingSource();

			if (this.VariableSourceCollection != null)
			{
				foreach (var variableCollection in this.VariableSourceCollection.Where(x => x.Key.Id.Equals(-1)).ToList())
				{
					var guids = variableCollection.Value;

					foreach (var sourceIds in variableCollection.Value)
					{
						foreach (var bindingMapper in this.BindingSourceMapper)
						{
							var screenSourceMap = this.BindingSourceMapper[bindingMapper.Key];

							if (screenSourceMap.ContainsKey(sourceIds) && screenSourceMap[sourceIds] != null)
							{
								var bindingSource = screenSourceMap[sourceIds];

								if (bindingSource.SourceValue != null)
								{
									var sourceValue =
										bindingSource.SourceValue
											.ToDictionary();
									var variableName = sourceValue["VariableName"].ToString();
									var variable = this.targetService.VariableService.FindByName(variableName.ToString(), true);

									if (variable == null)
									{
										variable = this.targetService.VariableService.FindByName(variableName.ToString());
									}

									if (variable != null)
									{
										sourceValue["Expression"] = variable.Id;
										sourceValue["VariableName"] = variable.FullName;
										bindingSource.SetSourceValue(sourceValue);
										this.VariableSourceCollection.Remove(variableCollection.Key);
										var varPair = new BindingSourceKeyValuePair { Id = variable.Id };
										MergeGuids(this.VariableSourceCollection, varPair, guids);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the elements.
		/// </summary>
		public void ClearElements()
		{
			this.TargetSourceCollection.Clear();
			this.BindingSourceMapper.Clear();
			this.graphicObjectTargetCollection.Clear();
			this.VariableSourceCollection.Clear();
			this.ConverterSourceCollection.Clear();
			this.languageSourceCollection.Clear();
			this.RecipeIngredientSourceCollection.Clear();
			this.DataLoggingSourceCollection.Clear();
			this.AlarmSourceCollection.Clear();
			this.GraphicObjectSourceCollection.Clear();
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);

			// Take this object off the finalization queue and prevent finalization code for this object from executing a second time.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gets the binding source.
		/// </summary>
		/// <param name="panelId">The panel identifier.</param>
		/// <param name="type">The type.</param>
		/// <param name="targetName">Name of the target.</param>
		/// <param name="targetProperty">The target property.</param>
		/// <returns>
		/// Binding source collection of the targeted graphical object
		/// </returns>
		public IDictionary<string, object> GetBindingSource(int panelId, string type, string targetName,
			string targetProperty)
		{
			var screenGraphicObj = new BindingSourceKeyValuePair { Id = panelId, Name = type };
			var returnDict = new Dictionary<string, object>();
			if (this.graphicObjectTargetCollection.TryGetValue(screenGraphicObj, out var graphicObjectBindingTargets))
			{
				var graphicObjBindingTargets = graphicObjectBindingTargets;
				if (graphicObjBindingTargets != null && graphicObjBindingTargets.ContainsKey(targetName) &&
					graphicObjBindingTargets[targetName] != null)
				{
					var sourceGuids = graphicObjBindingTargets[targetName]
						.Where(x => x.TargetProperty
							.Equals(targetProperty, StringComparison.CurrentCultureIgnoreCase)).Select(x =>
							x.SourceGuids)
						.FirstOrDefault();

					if (this.BindingSourceMapper.ContainsKey(screenGraphicObj) &&
						this.BindingSourceMapper[screenGraphicObj] != null)
					{
						var sourceMapper = this.BindingSourceMapper[screenGraphicObj];

						if (sourceGuids != null && sourceGuids.ContainsKey("Source"))
						{
							var sourceGuid = sourceGuids["Source"];
							if (sourceMapper.ContainsKey(sourceGuid) && sourceMapper[sourceGuid] != null)
							{
								returnDict.Add("Source", this.GetBindingSourceValue(sourceMapper[sourceGuid]));
							}
						}

						if (sourceGuids != null && sourceGuids.ContainsKey("Converter"))
						{
							var convGuid = sourceGuids["Converter"];
							if (sourceMapper.ContainsKey(convGuid) && sourceMapper[convGuid] != null)
							{
								returnDict.Add("Converter", this.GetBindingSourceValue(sourceMapper[convGuid]));
							}
						}
					}
				}
			}

			return returnDict;
		}

		/// <summary>
		/// Gets an alarm's panel ID.
		/// </summary>
		/// <param name="alarmGroupId">The alarm group ID to which the alarm is linked.</param>
		/// <param name="alarmGroupName">The alarm group name to which the alarm is linked.</param>
		/// <param name="alarmRecordId">The alarm ID.</param>
		/// <param name="alarmName">The alarm name.</param>
		/// <returns>A list of IDs of the panel in which the alarm is present.</returns>
		public List<KeyValuePair<string, int>> GetPanelIdFromAlarm(int alarmGroupId, string alarmGroupName, int alarmRecordId, string alarmName)
		{
			var bindingSource = new AlarmRecordBindingSourceKeyValuePair
			{
				Id = alarmRecordId,
				Name = alarmName,
				AlarmGroupId = alarmGroupId,
				AlarmGroupName = alarmGroupName
			};

			return this.GetPanelIdsFromBindingSource(bindingSource, this.AlarmSourceCollection);
		}

		/// <summary>
		/// Gets the converter panel identifier.
		/// </summary>
		/// <param name="converterId">The converter identifier.</param>
		/// <param name="converterName">Name of the converter.</param>
		/// <returns>
		/// Panel Id
		/// </returns>
		public List<KeyValuePair<string, int>> GetPanelIdFromConverter(int converterId, string converterName)
		{
			var bindingSource = new BindingSourceKeyValuePair
			{
				Id = converterId,
				Name = converterName
			};

			return this.GetPanelIdsFromBindingSource(bindingSource, this.ConverterSourceCollection);
		}

		/// <summary>
		/// Gets the data logging panel identifier.
		/// </summary>
		/// <param name="groupId">The group identifier.</param>
		/// <param name="name">The name.</param>
		/// <returns>Panel Id</returns>
		public List<KeyValuePair<string, int>> GetPanelIdFromDataLogging(int groupId, string name)
		{
			var bindingSource = new BindingSourceKeyValuePair
			{
				Id = groupId,
				Name = name
			};
			return this.GetPanelIdsFromBindingSource(bindingSource, this.DataLoggingSourceCollection);
		}

		/// <summary>
		/// Gets the language panel identifier.
		/// </summary>
		/// <param name="textId">The text identifier.</param>
		/// <param name="name">The name.</param>
		/// <returns>
		/// Panel Id
		/// </returns>
		public List<KeyValuePair<string, int>> GetPanelIdFromLanguageText(int textId, string name)
		{
			var bindingSource = new BindingSourceKeyValuePair
			{
				Id = textId,
				Name = name
			};

			return this.GetPanelIdsFromBindingSource(bindingSource, this.languageSourceCollection);
		}

		/// <summary>
		/// Gets the recipe panel identifier.
		/// </summary>
		/// <param name="familyName">Name of the family.</param>
		/// <param name="groupName">The group name.</param>
		/// <param name="ingredientName">Name of the ingredient.</param>
		/// <param name="familyId">The family identifier.</param>
		/// <param name="groupId">The group identifier.</param>
		/// <param name="ingredientId">The ingredient identifier.</param>
		/// <returns>
		/// GUID
		/// </returns>
		public List<KeyValuePair<string, int>> GetPanelIdFromRecipe(string familyName, string groupName,
			string ingredientName, int familyId, int groupId, int ingredientId)
		{
			var bindingSource = new RecipeBindingSourceKeyValuePair
			{
				FamilyId = familyId,
				FamilyName = familyName,
				GroupId = groupId,
				GroupName = groupName,
				IngredientName = ingredientName,
				Id = ingredientId
			};

			return this.GetPanelIdsFromBindingSource(bindingSource, this.RecipeIngredientSourceCollection);
		}

		/// <summary>
		/// Gets the target panel identifier.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="name">The name.</param>
		/// <returns>
		/// Panel Id
		/// </returns>
		public List<KeyValuePair<string, int>> GetPanelIdFromTarget(int key, string name)
		{
			var bindingSource = new BindingSourceKeyValuePair
			{
				Id = key,
				Name = name
			};

			return this.GetPanelIdsFromBindingSource(bindingSource, this.TargetSourceCollection);
		}

		/// <summary>
		/// Gets the variable panel identifier.
		/// </summary>
		/// <param name="variableID">The variable identifier.</param>
		/// <param name="name">The name.</param>
		/// <returns> Panel Id </returns>
		public List<KeyValuePair<string, int>> GetPanelIdFromVariable(int variableID, string name)
		{
			var bindingSource = new BindingSourceKeyValuePair
			{
				Id = variableID,
				Name = variableID == -1 ? name : null
			};

			return this.GetPanelIdsFromBindingSource(bindingSource, this.VariableSourceCollection);
		}

		/// <summary>Load the file with path specified</summary>
		/// <param name="path">The file path.</param>
		/// <autogeneratedoc />
		public void Load(string path)
		{
			var fullpath = Path.Combine(path, "Screens");
			if (Directory.Exists(fullpath))
			{
				foreach (var file in Directory.GetFiles(fullpath, "*.binding.dat"))
				{
					this.LoadFromPath(file, ScreenDesignItemType.Screen.ToString());
				}
			}

			fullpath = Path.Combine(path, "Contents");
			if (Directory.Exists(fullpath))
			{
				foreach (var file in Directory.GetFiles(fullpath, "*.binding.dat"))
				{
					this.LoadFromPath(file, ScreenDesignItemType.Content.ToString());
				}
			}

			fullpath = Path.Combine(path, "Scripts");
			if (Directory.Exists(fullpath))
			{
				foreach (var file in Directory.GetFiles(fullpath, "*.binding.dat"))
				{
					this.LoadFromPath(file, ScreenDesignItemType.Script.ToString());
				}
			}
		}

		/// <summary>
		/// Populates the unloaded binding data.
		/// </summary>
		/// <param name="panelId">The panel identifier.</param>
		/// <param name="type">The type.</param>
		/// <param name="panelBindingInfo">The panel binding information.</param>
		public void PopulateUnloadedBindingData(int panelId, string type, IDictionary<string, object> panelBindingInfo)
		{
			if (panelBindingInfo != null)
			{
				var key = new BindingSourceKeyValuePair { Id = panelId, Name = type };
				var nestedDict = new Dictionary<string, List<GraphicObjectBindingTarget>>();
				if (panelBindingInfo.ContainsKey("Screen"))
				{
					if (panelBindingInfo["Screen"] is Dictionary<string, object> screen)
					{
						if (screen.ContainsKey("Bindings"))
						{
							this.LoadDeserializedProperties(screen, "Bindings", panelId, type, ref nestedDict);
							this.LoadResource(type, panelId, screen);
						}
						else
						{
							if (screen.ContainsKey("Name") && screen["Name"] != null)
							{
								var name = screen["Name"].ToString();
								nestedDict.Add(name, null);
								if (screen.ContainsKey("Properties") && screen["Properties"] != null)
								{
									var childProperties = screen["Properties"] as List<object>;
									nestedDict[name] = this.LoadBindingSource(childProperties, panelId, type,
										IsScriptName(name));
								}
							}
						}
					}
				}

				this.LoadDeserializedProperties(panelBindingInfo, "GraphicalObjects", panelId, type, ref nestedDict);
				this.LoadDeserializedProperties(panelBindingInfo, "Scripts", panelId, type, ref nestedDict);
				this.LoadResource(type, panelId, panelBindingInfo);

				this.graphicObjectTargetCollection[key] = nestedDict;
			}
		}

		/// <summary>
		/// Prepares the binding information for save.
		/// </summary>
		/// <returns>
		/// Binding information object
		/// </returns>
		public IList<object> PrepareBindingInfoForSave()
		{
			var bindingInfoList = new List<object>();
			foreach (var graphicObjectKeyValuePair in this.graphicObjectTargetCollection.ToList())
			{
				var serializedObject = new Dictionary<string, object>();
				var screenProperties = new Dictionary<string, object>();

				var objectBindings = new List<object>();
				foreach (var targetKeyValuePair in graphicObjectKeyValuePair.Value)
				{
					var childproperties = new Dictionary<string, object>();
					var childPropertyList = new List<object>();
					foreach (var graphicBindingTarget in targetKeyValuePair.Value)
					{
						var propertyDictionary =
							this.BuildPropertyList(graphicBindingTarget, graphicObjectKeyValuePair.Key);

						if (propertyDictionary != null && propertyDictionary.Any())
						{
							childPropertyList.Add(propertyDictionary);
						}
					}

					if (childPropertyList.Any())
					{
						childproperties["Name"] = targetKeyValuePair.Key;
						childproperties["Properties"] = childPropertyList;
						objectBindings.Add(childproperties);
					}
				}

				if (objectBindings.Any())
				{
					screenProperties["ScreenId"] = graphicObjectKeyValuePair.Key.Id;
					screenProperties["ScreenType"] = graphicObjectKeyValuePair.Key.Name;
					screenProperties["Bindings"] = objectBindings;
					serializedObject["Screen"] = screenProperties;
					bindingInfoList.Add(serializedObject);
				}
			}

			return bindingInfoList;
		}

		/// <summary>
		/// Updates the converter source.
		/// </summary>
		/// <param name="converterInfo">The converter information.</param>
		public void UpdateConverterSourceInfo(Dictionary<int, string> converterInfo)
		{
			foreach (KeyValuePair<int, string> kvp in converterInfo)
			{
				this.UpdateSourceOnRemove(kvp.Key, kvp.Value, this.ConverterSourceCollection, "ConverterName",
					"Expression");
			}
		}

		/// <summary>
		/// Updates the data after loading.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="panelId">The panel identifier.</param>
		public void UpdateDataAfterload(string type, int panelId)
		{
			var panelType = new BindingSourceKeyValuePair { Id = panelId, Name = type };
			this.graphicObjectTargetCollection?.Remove(panelType);
			this.BindingSourceMapper?.Remove(panelType);
		}

		/// <summary>
		/// Updates the variable source information.
		/// </summary>
		/// <param name="variableInfo">The variable information.</param>
		public void UpdateVariableSourceInfo(Dictionary<int, string> variableInfo)
		{
			foreach (KeyValuePair<int, string> kvp in variableInfo)
			{
				this.UpdateSourceOnRemove(kvp.Key, kvp.Value, this.VariableSourceCollection, "VariableName",
					"Expression");
			}
		}

		/// <summary>
		/// Determines whether [is script name] [the specified try name].
		/// </summary>
		/// <param name="tryName">Name of the try.</param>
		/// <returns>
		///   is script present or not.
		/// </returns>
		private static bool IsScriptName(string tryName)
		{
			return Regex.IsMatch(tryName, @".*Variable_[0-9]+_[0-9]+$");
		}

		/// <summary>
		/// Adds to graphic object source collection.
		/// </summary>
		/// <param name="graphicSource">The graphic source.</param>
		/// <param name="guid">The unique identifier.</param>
		private void AddToGraphicObjectSourceCollection(GraphicObjectBindingSource graphicSource, Guid guid)
		{
			if (graphicSource?.SourceValue == null ||
				!graphicSource.SourceValue.TryGetValue("PanelId", out var panelId))
			{
				return;
			}

			var id = Convert.ToInt32(panelId, CultureInfo.InvariantCulture);
			var panelType = graphicSource.SourceValue["Type"].ToString();
			var panelPair = new BindingSourceKeyValuePair { Id = id, Name = panelType };

			var name = graphicSource.SourceValue["Name"].ToString();

			var graphicPair = new Dictionary<string, List<Guid>>();
			graphicPair[name] = new List<Guid> { guid };

			GraphicObjectSourceCollection[panelPair] = graphicPair;
		}

		/// <summary>
		/// Adds to variable source collection.
		/// </summary>
		/// <param name="variablesource">The variablesource.</param>
		/// <param name="guid">The unique identifier.</param>
		private void AddToVariableSourceCollection(IBindingSource variablesource, Guid guid)
		{
			var id = Convert.ToInt32(variablesource.SourceValue["Expression"], CultureInfo.InvariantCulture);
			var name = variablesource.SourceValue["VariableName"].ToString();
			var variablePair = new BindingSourceKeyValuePair();

			var updatedSourceValue = variablesource.SourceValue.ToDictionary();
			if (id == -1)
			{
				var variable = this.targetService.VariableService.FindByName(name);
				if (variable == null)
				{
					variablePair.Id = -1;
					variablePair.Name = name;
					updatedSourceValue["VariableName"] = name;
					updatedSourceValue["Expression"] = -1;
				}
				else
				{
					variablePair.Id = variable.Id;
					updatedSourceValue["Expression"] = variable.Id;
				}
			}
			else
			{
				variablePair.Id = id;
				updatedSourceValue["Expression"] = id;
			}

			variablesource.SetSourceValue(updatedSourceValue);

			if (this.VariableSourceCollection.ContainsKey(variablePair))
			{
				this.VariableSourceCollection[variablePair]?.Add(guid);
			}
			else
			{
				this.VariableSourceCollection.Add(variablePair, new List<Guid> { guid });
			}
		}

		/// <summary>
		/// Builds the property list.
		/// </summary>
		/// <param name="graphicBindingTarget">The graphic binding target.</param>
		/// <param name="graphicKeyValuePair">The graphic key value pair.</param>
		/// <returns>
		/// Dictionary which contains the serialized binding information
		/// </returns>
		private IDictionary<string, object> BuildPropertyList(GraphicObjectBindingTarget graphicBindingTarget,
			BindingSourceKeyValuePair graphicKeyValuePair)
		{
			var returnDict = new Dictionary<string, object>();
			var childDict = new Dictionary<string, object>();
			foreach (var sourceTypeProperty in graphicBindingTarget.SourceGuids)
			{
				if (this.BindingSourceMapper.ContainsKey(graphicKeyValuePair))
				{
					var sourceMapper = this.BindingSourceMapper[graphicKeyValuePair];
					if (sourceMapper != null && sourceMapper.ContainsKey(sourceTypeProperty.Value))
					{
						childDict[sourceTypeProperty.Key] =
							sourceMapper[sourceTypeProperty.Value].GetSaveDictionary();
					}
				}
			}

			if (childDict.Any())
			{
				if (childDict.ContainsKey("Source"))
				{
					var source = (Dictionary<string, object>)childDict["Source"];
					if (source.ContainsKey("ObjectType"))
					{
						childDict["Type"] = "Binding";
						childDict["BindingType"] = source["ObjectType"].ToString();
					}
				}

				returnDict["Name"] = graphicBindingTarget.TargetProperty;
				returnDict["Value"] = childDict;
				if (graphicBindingTarget.IsScript)
				{
					returnDict["Script"] = graphicBindingTarget.IsScript;
					returnDict["TokenId"] = graphicBindingTarget.TokenId;
				}
			}

			return returnDict;
		}

		/// <summary>
		/// Changes the indirect binding source.
		/// </summary>
		private void ChangeIndirectBindingSource()
		{
			foreach (var screenSourceMap in this.BindingSourceMapper)
			{
				foreach (var map in screenSourceMap.Value)
				{
					if (map.Value is IVariableIndirectBindingSource gboundSource)
					{
						foreach (var variableSource in gboundSource.VariableBindingSources)
						{
							var updatedSourceValue =
								variableSource.SourceValue.ToDictionary();
							var variableName = updatedSourceValue["VariableName"].ToString();

							if (variableName.Contains('['))
							{
								var remainingName = variableName.Split(new char[]{'['});
								var variable = this.targetService.VariableService.FindByName(remainingName[0], true);
								if (variable != null)
								{
									var fullName = variable.FullName;
									for (int count = 1; count < remainingName.Length; count++)
										{
											fullName = fullName + "[" + remainingName[count];
										}
									var arrayName = this.targetService.VariableService.QueryProvider.GetDefaultArrayPathWithProperIndex(fullName, false);
									updatedSourceValue["VariableName"] = arrayName;
									variableSource.SetSourceValue(updatedSourceValue);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="v">if set to <c>true</c> [v].</param>
		private void Dispose(bool v)
		{
			this.ClearElements();
			this.TargetSourceCollection = null;
			this.BindingSourceMapper = null;
			this.graphicObjectTargetCollection = null;
			this.VariableSourceCollection = null;
			this.ConverterSourceCollection = null;
			this.languageSourceCollection = null;
			this.DataLoggingSourceCollection = null;
			this.UnsubscribeBindingEvents();
		}

		/// <summary>
		/// Gets the binding source value.
		/// </summary>
		/// <param name="bindingSource">The binding source.</param>
		/// <returns>
		/// Specific binding source values
		/// </returns>
		private IReadOnlyDictionary<string, object> GetBindingSourceValue(IBindingSource bindingSource)
		{
			var indirectBindingSource = bindingSource as IVariableIndirectBindingSource;
			return !(bindingSource is IVariableIndirectBindingSource) ? bindingSource.SourceValue : new Dictionary<string, object>(bindingSource.SourceValue.ToDictionary()) { ["Expression"] = indirectBindingSource.ResolvedExpressionString() };
		}

		/// <summary>
		/// Gets the panel identifier from binding.
		/// </summary>
		/// <param name="bindings">The bindings.</param>
		/// <returns>The Panel ID</returns>
		private List<KeyValuePair<string, int>> GetPanelIdFromBinding(List<Guid> bindings)
		{
			var pairList = new List<KeyValuePair<string, int>>();
			foreach (var guid in bindings)
			{
				foreach (var screen in this.BindingSourceMapper)
				{
					KeyValuePair<string, int> nameIdPair = new KeyValuePair<string, int>(screen.Key.Name, screen.Key.Id);
					if (screen.Value.ContainsKey(guid) && !pairList.Contains(nameIdPair))
					{
						pairList.Add(nameIdPair);
					}
				}
			}

			return pairList;
		}

		/// <summary>
		/// Gets the panel ids from binding source.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="bindingKey">The binding pair.</param>
		/// <param name="bindingSource">The alarm source collection.</param>
		/// <returns>The Key-Value pair</returns>
		private List<KeyValuePair<string, int>> GetPanelIdsFromBindingSource<T>(T bindingKey, Dictionary<T, List<Guid>> bindingSource) where T : BindingSourceKeyValuePair
		{
			var retVal = new List<KeyValuePair<string, int>>();
			if (bindingSource.Any())
			{
				if (bindingSource != null && bindingSource.ContainsKey(bindingKey))
				{
					var bindings = bindingSource[bindingKey];
					retVal = this.GetPanelIdFromBinding(bindings);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Gets the value list.
		/// </summary>
		/// <param name="objlst">The objlst.</param>
		/// <param name="loadItemList">The load item list.</param>
		/// <param name="targetProperty">The target property.</param>
		private void GetValueList(Dictionary<string, object> objlst, ref IDictionary<string, object> loadItemList,
			string targetProperty)
		{
			var nextStep = 0;
			if (string.Equals(targetProperty, "Channels", StringComparison.Ordinal))
			{
				nextStep = 1;
			}

			var valueList = objlst["Value"] as Dictionary<string, object>;
			if (valueList == null && objlst["Value"] is List<object> valueCollection)
			{
				foreach (var item in valueCollection)
				{
					if (item is Dictionary<string, object> newValue && newValue.TryGetValue("Name", out var outputName))
					{
						targetProperty = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", targetProperty, outputName);
					}
					else
					{
						targetProperty = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", targetProperty, nextStep);
						nextStep = nextStep + 1;
					}

					this.GetValueList(item as Dictionary<string, object>, ref loadItemList, targetProperty);
					if (targetProperty.LastIndexOf('.') > -1)
					{
						targetProperty = targetProperty.Remove(targetProperty.LastIndexOf('.'));
					}
				}
			}
			else
			{
				if (!loadItemList.ContainsKey(targetProperty))
				{
					loadItemList.Add(targetProperty, valueList);
				}
			}
		}

		/// <summary>
		/// Iterates the children for the specified binding source collection present in the object..
		/// </summary>
		/// <param name="lst">The List.</param>
		/// <param name="panelId">The panel identifier.</param>
		/// <param name="type">The type.</param>
		/// <param name="nestedDict">The nested dictionary.</param>
		private void IterateChildren(object lst, int panelId, string type,
			ref Dictionary<string, List<GraphicObjectBindingTarget>> nestedDict)
		{
			if (lst is IDictionary<string, object> child)
			{
				if (child.ContainsKey("Name") && child["Name"] != null)
				{
					var graphObjName = child["Name"].ToString();
					if (!nestedDict.ContainsKey(graphObjName))
					{
						nestedDict.Add(graphObjName, null);
						if (child.ContainsKey("Properties") && child["Properties"] != null)
						{
							var childProperties = child["Properties"] as List<object>;
							nestedDict[graphObjName] = this.LoadBindingSource(childProperties, panelId, type,
								IsScriptName(graphObjName));
						}
					}
				}

				if (child.TryGetValue("Children", out var value))
				{
					if (value is IList<object> childChildren)
					{
						foreach (var unit in childChildren)
						{
							this.IterateChildren(unit, panelId, type, ref nestedDict);
						}
					}
				}
			}
		}

		/// <summary>
		/// Loads the alarm group source from panel.
		/// </summary>
		/// <param name="graphicTarget">The graphic target.</param>
		/// <param name="bindingKeyValuePair">The binding key value pair.</param>
		/// <param name="valuelst">The value in String format.</param>
		private void LoadAlarmGroupSourceFromPanel(GraphicObjectBindingTarget graphicTarget,
			BindingSourceKeyValuePair bindingKeyValuePair, Dictionary<string, object> valuelst)
		{
			if(alarmPanelUnloadedBinding.LoadAlarmGroupSourceFromPanel(graphicTarget, bindingKeyValuePair, valuelst))
			{
				this.LoadConverterSource(valuelst, bindingKeyValuePair, graphicTarget);
			}
		}

		/// <summary>
		/// Loads the binding source for the graphical object.
		/// </summary>
		/// <param name="childProperties">The child properties.</param>
		/// <param name="panelId">The panel identifier.</param>
		/// <param name="type">The type.</param>
		/// <param name="isScriptName">if set to <c>true</c> [true if screen has script IDs].</param>
		/// <returns>
		/// Binding information
		/// </returns>
		private List<GraphicObjectBindingTarget> LoadBindingSource(List<object> childProperties, int panelId,
			string type, bool isScriptName)
		{
			var graphicObjectBindingTargets = new List<GraphicObjectBindingTarget>();
			var screenGraphicObj = new BindingSourceKeyValuePair { Id = panelId, Name = type };
			foreach (var property in childProperties.Cast<Dictionary<string, object>>())
			{
				IDictionary<string, object> loadItemList = new Dictionary<string, object>();
				var targProperty = property["Name"].ToString();
				this.GetValueList(property, ref loadItemList, targProperty);
				foreach (var kvp in loadItemList)
				{
					var graphicObjectBinding = new GraphicObjectBindingTarget();
					graphicObjectBinding.SourceGuids = new Dictionary<string, Guid>();
					graphicObjectBinding.TargetProperty = kvp.Key;
					if (property.TryGetValue("Script", out var value) | isScriptName)
					{
						graphicObjectBinding.IsScript = true;
						graphicObjectBinding.TokenId = property.TryGetValue("TokenId", out var id)
							? Convert.ToInt32(id, CultureInfo.InvariantCulture)
							: 0;
					}

					#pragma warning disable TcAnalysis5036 // ArgumentCheckAnalyzer
					if (kvp.Value is Dictionary<string, object> valuelst &&
						valuelst.TryGetValue("BindingType", out var bindingType))
					{
						var valueSource = (Dictionary<string, object>)valuelst["Source"];
						valueSource["ObjectType"] = bindingType.ToString();
						valuelst["Source"] = valueSource;
						this.OnUpdateBindingType(valuelst, graphicObjectBinding, screenGraphicObj);
					}
					#pragma warning restore TcAnalysis5036 // ArgumentCheckAnalyzer

					graphicObjectBindingTargets.Add(graphicObjectBinding);
				}
			}

			return graphicObjectBindingTargets;
		}

		/// <summary>
		/// Loads the converter source.
		/// </summary>
		/// <param name="valuelst">The value list.</param>
		/// <param name="bindingKeyValuePair">The binding key Value Pair</param>
		/// <param name="graphicTarget">The graphic target.</param>
		private void LoadConverterSource(Dictionary<string, object> valuelst,
			BindingSourceKeyValuePair bindingKeyValuePair, GraphicObjectBindingTarget graphicTarget)
		{
			var givenGuid = Guid.NewGuid();
			if (valuelst.ContainsKey("Converter") && valuelst["Converter"] != null)
			{
				var converterSource =
					new ConverterBindingSource(valuelst["Converter"] as Dictionary<string, object>);
				if (this.BindingSourceMapper.ContainsKey(bindingKeyValuePair))
				{
					this.BindingSourceMapper[bindingKeyValuePair].Add(givenGuid, converterSource);
				}
				else
				{
					var source = new Dictionary<Guid, IBindingSource>();
					source.Add(givenGuid, converterSource);
					this.BindingSourceMapper.Add(bindingKeyValuePair,
						source);
				}

				if (graphicTarget.SourceGuids.ContainsKey("Converter"))
				{
					graphicTarget.SourceGuids["Converter"] = givenGuid;
				}
				else
				{
					graphicTarget.SourceGuids.Add("Converter", givenGuid);
				}

				var id = Convert.ToInt32(converterSource.SourceValue["Expression"],
					CultureInfo.InvariantCulture);
				var name = converterSource.SourceValue["ConverterName"].ToString();
				var converterPair = new BindingSourceKeyValuePair();

				var updatedSourceValue = converterSource.SourceValue.ToDictionary();
				if (id == -1)
				{
					var converter = this.targetService.ConverterService.QueryProvider.FindByName(name);

					if (converter == null)
					{
						converterPair.Id = -1;
						converterPair.Name = name;
						updatedSourceValue["ConverterName"] = name;
						updatedSourceValue["Expression"] = -1;
					}
					else
					{
						converterPair.Id = converter.Id;
						updatedSourceValue["Expression"] = converter.Id;
					}
				}
				else
				{
					converterPair.Id = id;
					updatedSourceValue["Expression"] = id;
				}

				converterSource.SetSourceValue(updatedSourceValue);

				if (this.ConverterSourceCollection.ContainsKey(converterPair))
				{
					this.ConverterSourceCollection[converterPair]?.Add(givenGuid);
				}
				else
				{
					this.ConverterSourceCollection.Add(converterPair, new List<Guid> { givenGuid });
				}
			}
		}

		/// <summary>
		/// Loads the data logging source from panel.
		/// </summary>
		/// <param name="graphicTarget">The graphic target.</param>
		/// <param name="bindingKeyValuePair">The binding key value pair.</param>
		/// <param name="valuelst">The valuelst.</param>
		private void LoadDataLoggingSourceFromPanel(GraphicObjectBindingTarget graphicTarget,
			BindingSourceKeyValuePair bindingKeyValuePair, Dictionary<string, object> valuelst)
		{
			var bindingSource =
				new DataLoggingSource(valuelst["Source"] as Dictionary<string, object>);
			var givenGuid = Guid.NewGuid();
			var id = Convert.ToInt32(bindingSource.SourceValue["Expression"], CultureInfo.InvariantCulture);
			var name = bindingSource.SourceValue["Name"].ToString();
			var dataLoggingPair = new BindingSourceKeyValuePair();
			var updatedSourceValue = bindingSource.SourceValue.ToDictionary();
			if (id == -1)
			{
				var dataLogging = this.targetService.DataLoggingService.FindLoggingGroupByName(name);

				if (dataLogging == null)
				{
					dataLoggingPair.Id = -1;
					dataLoggingPair.Name = name;
					updatedSourceValue["Name"] = name;
					updatedSourceValue["Expression"] = -1;
				}
				else
				{
					dataLoggingPair.Id = dataLogging.Id;
					updatedSourceValue["Expression"] = dataLogging.Id;
				}
			}
			else
			{
				dataLoggingPair.Id = id;
				updatedSourceValue["Expression"] = id;
			}

			bindingSource.SetSourceValue(updatedSourceValue);

			if (this.DataLoggingSourceCollection.ContainsKey(dataLoggingPair))
			{
				this.DataLoggingSourceCollection[dataLoggingPair]?.Add(givenGuid);
			}
			else
			{
				this.DataLoggingSourceCollection.Add(dataLoggingPair, new List<Guid> { givenGuid });
			}

			this.LoadSourceFromPanel(graphicTarget, bindingKeyValuePair, valuelst, bindingSource, givenGuid);
		}

		/// <summary>
		/// Loads the deserialized properties.
		/// </summary>
		/// <param name="deserializedProperties">The deserialized properties.</param>
		/// <param name="OutputName">Name of the output.</param>
		/// <param name="panelId">The panel id.</param>
		/// <param name="type">The type.</param>
		/// <param name="nestedDict">The nested dictionary.</param>
		private void LoadDeserializedProperties(IDictionary<string, object> deserializedProperties, string OutputName,
			int panelId, string type, ref Dictionary<string, List<GraphicObjectBindingTarget>> nestedDict)
		{
			if (deserializedProperties.TryGetValue(OutputName, out var graphicalValue))
			{
				IList<object> lstToCheck = null;
				if (deserializedProperties[OutputName] is Dictionary<string, object> output &&
					output.TryGetValue("Children", out var value) &&
					value != null)
				{
					lstToCheck = value as IList<object>;
				}
				else
				{
					lstToCheck = graphicalValue as IList<object>;
				}

				if (lstToCheck != null)
				{
					foreach (var lst in lstToCheck)
					{
						this.IterateChildren(lst, panelId, type, ref nestedDict);
					}
				}
			}
		}

		/// <summary>
		/// Loads from path.
		/// </summary>
		/// <param name="file">The file.</param>
		/// <param name="type">The type.</param>
		private void LoadFromPath(string file, string type)
		{
			string fileString;
			using (StreamReader sr = File.OpenText(file))
			{
				fileString = sr.ReadToEnd();
			}

			var screenFileName = System.IO.PathExtensions.GetFileNameWithoutMultipleExtension(file);
			var deserializedProperties = JsonHelper.Deserialize(fileString) as IDictionary<string, object>;
			var index = screenFileName.IndexOf("panel", StringComparison.OrdinalIgnoreCase) + "panel".Length;
			var panelId = Convert.ToInt32(screenFileName.Substring(index), CultureInfo.InvariantCulture);
			this.PopulateUnloadedBindingData(panelId, type, deserializedProperties);
		}

		/// <summary>
		/// Loads the graphic object source from panel.
		/// </summary>
		/// <param name="graphicTarget">The graphic target.</param>
		/// <param name="bindingKeyValuePair">The binding key value pair.</param>
		/// <param name="valuelst">The value list.</param>
		private void LoadGraphicObjectSourceFromPanel(GraphicObjectBindingTarget graphicTarget,
			BindingSourceKeyValuePair bindingKeyValuePair, Dictionary<string, object> valuelst)
		{
			var tempGuid = Guid.NewGuid();
			var bindingSource = new GraphicObjectBindingSource(valuelst["Source"] as Dictionary<string, object>);
			this.AddToGraphicObjectSourceCollection(bindingSource, tempGuid);
			this.LoadSourceFromPanel(graphicTarget, bindingKeyValuePair, valuelst, bindingSource, tempGuid);
		}

		/// <summary>
		/// Loads the language table source from panel.
		/// </summary>
		/// <param name="graphicTarget">The graphic target.</param>
		/// <param name="bindingKeyValuePair">The binding key value pair.</param>
		/// <param name="valuelst">The value list.</param>
		private void LoadLanguageSourceFromPanel(GraphicObjectBindingTarget graphicTarget,
			BindingSourceKeyValuePair bindingKeyValuePair, Dictionary<string, object> valuelst)
		{
			var givenGuid = Guid.NewGuid();
			var bindingSource = new LanguageTableBindingSource(valuelst["Source"] as Dictionary<string, object>);

			int.TryParse(bindingSource.SourceValue["Expression"].ToString(), out var id);
			var name = bindingSource.SourceValue["Name"].ToString();
			var languagePair = new BindingSourceKeyValuePair();
			var updatedSourceValue = bindingSource.SourceValue.ToDictionary();
			if (id == -1)
			{
				int.TryParse(name, out var textId);
				var langText = this.targetService.LanguageService.GetLanguageText(textId);

				if (langText == null)
				{
					languagePair.Id = -1;
					languagePair.Name = name;
					updatedSourceValue["Name"] = languagePair.Name;
					updatedSourceValue["Expression"] = -1;
				}
				else
				{
					languagePair.Id = langText.Id;
					updatedSourceValue["Expression"] = langText.Id;
				}
			}
			else
			{
				languagePair.Id = id;
				updatedSourceValue["Expression"] = id;
			}

			bindingSource.SetSourceValue(updatedSourceValue);

			if (this.languageSourceCollection.ContainsKey(languagePair))
			{
				this.languageSourceCollection[languagePair]?.Add(givenGuid);
			}
			else
			{
				this.languageSourceCollection.Add(languagePair, new List<Guid> { givenGuid });
			}

			this.LoadSourceFromPanel(graphicTarget, bindingKeyValuePair, valuelst, bindingSource, givenGuid);
		}

		/// <summary>
		/// Loads the recipe source from panel.
		/// </summary>
		/// <param name="graphicTarget">The graphic target.</param>
		/// <param name="bindingKeyValuePair">The binding key value pair.</param>
		/// <param name="valuelst">The value list.</param>
		private void LoadRecipeSourceFromPanel(GraphicObjectBindingTarget graphicTarget,
			BindingSourceKeyValuePair bindingKeyValuePair, Dictionary<string, object> valuelst)
		{
			var bindingSourceKeyTuple = this.recipeIngredientUnloadedBindingData.LoadRecipeSourceFromPanel(graphicTarget, bindingKeyValuePair, valuelst);
			if (bindingSourceKeyTuple != null)
			{
				this.LoadSourceFromPanel(graphicTarget, bindingKeyValuePair, valuelst, bindingSourceKeyTuple.Item2, bindingSourceKeyTuple.Item1);
			}
		}

		/// <summary>
		/// Loads the resource.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="panelId">The panel identifier.</param>
		/// <param name="deserializedProperties">The deserialized properties.</param>
		private void LoadResource(string type, int panelId, IDictionary<string, object> deserializedProperties)
		{
			if (deserializedProperties.ContainsKey("Resource") &&
				deserializedProperties.TryGetValue("Resource", out var value))
			{
				var resource = value as Dictionary<string, object>;
				if (resource != null &&
					resource.TryGetValue("Children", out var resourceValue) && resourceValue != null)
				{
					var resourceLst = resourceValue as List<object>;

					this.UpdateResource(resourceLst);
				}
			}
		}

		/// <summary>
		/// Loads the source from panel.
		/// </summary>
		/// <param name="graphicTarget">The graphic target.</param>
		/// <param name="bindingKeyValuePair">The binding key value pair.</param>
		/// <param name="valuelst">The value list.</param>
		/// <param name="bindingSource">The binding source.</param>
		/// <param name="guid">The unique identifier.</param>
		private void LoadSourceFromPanel(GraphicObjectBindingTarget graphicTarget,
			BindingSourceKeyValuePair bindingKeyValuePair, Dictionary<string, object> valuelst,
			IBindingSource bindingSource, Guid guid)
		{
			if (this.BindingSourceMapper.ContainsKey(bindingKeyValuePair))
			{
				this.BindingSourceMapper[bindingKeyValuePair].Add(guid, bindingSource);
			}
			else
			{
				var source = new Dictionary<Guid, IBindingSource> { { guid, bindingSource } };
				this.BindingSourceMapper.Add(bindingKeyValuePair, source);
			}

			graphicTarget.SourceGuids["Source"] = guid;
			this.LoadConverterSource(valuelst, bindingKeyValuePair, graphicTarget);
		}

		/// <summary>
		/// Loads the target source from panel.
		/// </summary>
		/// <param name="graphicTarget">The graphic target.</param>
		/// <param name="bindingKeyValuePair">The binding key value pair.</param>
		/// <param name="valuelst">The value list.</param>
		private void LoadTargetSourceFromPanel(GraphicObjectBindingTarget graphicTarget,
			BindingSourceKeyValuePair bindingKeyValuePair, Dictionary<string, object> valuelst)
		{
			var bindingSource = new TargetBindingSource(valuelst["Source"] as Dictionary<string, object>);
			var tempGuid = Guid.NewGuid();
			var id = Convert.ToInt32(bindingSource.SourceValue["Expression"], CultureInfo.InvariantCulture);
			var name = bindingSource.SourceValue["Name"].ToString();
			var targetPair = new BindingSourceKeyValuePair();
			var updatedSourceValue = bindingSource.SourceValue.ToDictionary();
			if (id == -1)
			{
				if (this.targetService.Target.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					targetPair.Id = 1;
					updatedSourceValue["Expression"] = targetPair.Id;
				}
				else
				{
					targetPair.Id = -1;
					targetPair.Name = name;
					updatedSourceValue["Name"] = targetPair.Name;
					updatedSourceValue["Expression"] = -1;
				}
			}
			else
			{
				targetPair.Id = id;
				updatedSourceValue["Expression"] = targetPair.Id;
			}

			bindingSource.SetSourceValue(updatedSourceValue);

			if (this.TargetSourceCollection.ContainsKey(targetPair))
			{
				this.TargetSourceCollection[targetPair]?.Add(tempGuid);
			}
			else
			{
				this.TargetSourceCollection.Add(targetPair, new List<Guid> { tempGuid });
			}

			this.LoadSourceFromPanel(graphicTarget, bindingKeyValuePair, valuelst, bindingSource, tempGuid);
		}

		/// <summary>
		/// Loads the variable source from panel.
		/// </summary>
		/// <param name="graphicTarget">The graphic target.</param>
		/// <param name="bindingKeyValuePair">The binding key value pair.</param>
		/// <param name="valuelst">The value list.</param>
		private void LoadVariableSourceFromPanel(GraphicObjectBindingTarget graphicTarget,
			BindingSourceKeyValuePair bindingKeyValuePair, Dictionary<string, object> valuelst)
		{
			var givenGuid = Guid.NewGuid();
			IBindingSource bindingSource = null;
			if (valuelst["Source"] is Dictionary<string, object> value)
			{
				if (value.ContainsKey("IsArrayIndirect") && Convert.ToBoolean(value["IsArrayIndirect"], CultureInfo.InvariantCulture))
				{
					bindingSource =
						new VariableIndirectBindingSource(valuelst["Source"] as Dictionary<string, object>);
					bindingSource.Synchronize();
				}
				else
				{
					bindingSource =
						new VariableBindingSource(valuelst["Source"] as Dictionary<string, object>);
					AddToVariableSourceCollection(bindingSource, givenGuid);
				}
			}

			LoadSourceFromPanel(graphicTarget, bindingKeyValuePair, valuelst, bindingSource, givenGuid);
		}

		/// <summary>
		/// Called when [update binding type].
		/// </summary>
		/// <param name="valueList">The value list.</param>
		/// <param name="graphicTarget">The graphic target.</param>
		/// <param name="bindingKeyValuePair">The binding key value pair.</param>
		private void OnUpdateBindingType(Dictionary<string, object> valueList,
			GraphicObjectBindingTarget graphicTarget, BindingSourceKeyValuePair bindingKeyValuePair)
		{
			switch (valueList["BindingType"].ToString())
			{
				case "GraphicObject":
					this.LoadGraphicObjectSourceFromPanel(graphicTarget, bindingKeyValuePair, valueList);
					break;
				case "Target":
					this.LoadTargetSourceFromPanel(graphicTarget, bindingKeyValuePair, valueList);
					break;
				case "Variable":
					this.LoadVariableSourceFromPanel(graphicTarget, bindingKeyValuePair, valueList);
					break;
				case "LanguageTable":
					this.LoadLanguageSourceFromPanel(graphicTarget, bindingKeyValuePair, valueList);
					break;
				case "Recipe":
					this.LoadRecipeSourceFromPanel(graphicTarget, bindingKeyValuePair, valueList);
					break;
				case "DataLogging":
					this.LoadDataLoggingSourceFromPanel(graphicTarget, bindingKeyValuePair, valueList);
					break;
				case "Alarm":
					this.LoadAlarmGroupSourceFromPanel(graphicTarget, bindingKeyValuePair, valueList);
					break;
			}
		}

		/// <summary>
		/// Unsubscribes from various binding events.
		/// </summary>
		private void UnsubscribeBindingEvents()
		{
			this.UnsubscribeVariableBindingEvents();
			_eventHandler.Unsubscribe(this.loggingGroupAddedToken);
			this.loggingGroupAddedToken = null;
			_eventHandler.Unsubscribe(this.loggingGroupRemovedToken);
			this.loggingGroupRemovedToken = null;
			_eventHandler.Unsubscribe(this.targetRenamedToken);
			this.targetRenamedToken = null;
			_eventHandler.Unsubscribe(this.converterModifiedToken);
			this.converterModifiedToken = null;
			_eventHandler.Unsubscribe(this.converterRemovedToken);
			this.converterRemovedToken = null;
			_eventHandler.Unsubscribe(this.languageTextAddedToken);
			this.languageTextAddedToken = null;
			_eventHandler.Unsubscribe(this.languageTextDeletedToken);
			this.languageTextDeletedToken = null;
			this.recipeIngredientUnloadedBindingData.Dispose();
			this.alarmPanelUnloadedBinding.Dispose();
		}

		/// <summary>
		/// Unsubscribes from all the variable binding events.
		/// </summary>
		private void UnsubscribeVariableBindingEvents()
		{
			_eventHandler.Unsubscribe(this.variableDeletedToken);
			this.variableDeletedToken = null;
			_eventHandler.Unsubscribe(this.variableModifiedToken);
			this.variableModifiedToken = null;
			_eventHandler.Unsubscribe(this.variableDataTypeChangedToken);
			this.variableDataTypeChangedToken = null;
			_eventHandler.Unsubscribe(this.variableIdChangedToken);
			this.variableIdChangedToken = null;
			_eventHandler.Unsubscribe(this.variableTypeNameChangedToken);
			this.variableTypeNameChangedToken = null;
			_eventHandler.Unsubscribe(this.variableImportCompleteToken);
			this.variableImportCompleteToken = null;
			_eventHandler.Unsubscribe(this.variableInvalidRenamedToken);
			this.variableInvalidRenamedToken = null;
			_eventHandler.Unsubscribe(this.variableFolderRenamedToken);
			this.variableFolderRenamedToken = null;
		}

		/// <summary>
		/// Updates the resource.
		/// </summary>
		/// <param name="childDict">The child dictionary.</param>
		private void UpdateResource(List<object> childDict)
		{
			foreach (var child in childDict)
			{
				if (child is Dictionary<string, object> childValue)
				{
					if (childValue.ContainsKey("Name") && childValue.ContainsKey("Properties") &&
						childValue["Properties"] != null)
					{
						foreach (var outputValue in (List<object>)childValue["Properties"])
						{
							if (outputValue is Dictionary<string, object> property)
							{
								if (property["Value"] is Dictionary<string, object> source)
								{
									this.resourceService.AddResource(source["Source"] as IDictionary<string, object>);
								}
							}
						}
					}

					if (childValue.TryGetValue("Children", out var value))
					{
						var childChild = value as List<object>;

						this.UpdateResource(childChild);
					}
				}
			}
		}
	}
}
