/*
 * Holds a screen-design object's properties in a PropertyCollectionCore and layers default
 * handling on top of it. The core's CollectionChanged, PropertyChanged and NotifyError events are
 * re-raised from this collection, so listeners subscribe here rather than to the core. Setting
 * GlobalDefaults or Defaults clones the supplied properties, flags every node of each clone
 * IsDefault and adds the clones to the core. GetDefaultProperty resolves a dotted name against
 * those default lists, global ones first. Dispose detaches the handlers and drops the core, after
 * which Count, the indexer getter and enumeration behave as empty.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.Properties
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Linq;

  using Bellero.DomainLayer.Interface;
  using Bellero.DomainLayer.Interface.Models.Validations;
  using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
  using Bellero.DomainLayer.Helpers.Extensions;

  using Bellero.SharedInterfaces.Events;
  using Bellero.SharedInterfaces.Interfaces;
  using System.Collections;
  using System.Globalization;
  using Bellero.Utilities;

  /// <summary>
  /// The event backing fields are marked NonSerialized, so subscribers are not serialized and a
  /// deserialized instance starts without listeners.
  /// </summary>
  [Serializable]
  public class PropertyCollection : IPropertyCollection
  {
    #region Properties

    private IEnumerable<IProperty> defaults;
    private IEnumerable<IProperty> globalDefaults;
    /// <summary>
    /// Names of default-flagged entries that the Defaults setter keeps instead of removing.
    /// </summary>
    private HashSet<string> permanentDefaults;
    private PropertyCollectionCore contents;

    #endregion

    #region Constructors
    public PropertyCollection()
    {
      this.contents = new PropertyCollectionCore(false);
      this.permanentDefaults = new HashSet<string>();
      this.globalDefaults = new List<IProperty>(); 

      // These subscriptions are removed in Dispose(bool) before the core is disposed.
      this.contents.CollectionChanged += this.OnCollectionChanged;
      this.contents.PropertyChanged += this.OnCollectionPropertyChanged;
      this.contents.NotifyError += Contents_NotifyError;
    }

    private void Contents_NotifyError(object sender, ErrorIdentifierArgs e)
    {
      this.NotifyError?.Invoke(sender, e);
    }
    #endregion

    #region Public Properties

    public PropertyCollectionCore Contents => this.contents;

    public virtual int Count => this.contents == null ? 0 : this.contents.Count;

    /// <summary>
    /// Defaults that are always present (e.g. common properties)
    /// </summary>
    public virtual IEnumerable<IProperty> Defaults
    {
      get 
      { 
        return this.defaults; 
      }
      set
      {
        HashSet<string> existingGlobalDefault = new HashSet<string>(); 
        this.defaults = value;
        // Walks backwards so that RemoveAt does not shift the indices still to be visited.
        // Default-flagged entries not named in GlobalDefaults are dropped. Every other entry,
        // whether a user-set value or a global default, has its name recorded so the new defaults
        // below do not add a duplicate.
        for (int ctr = this.contents.Count - 1; ctr >= 0; ctr--)
        {
          var property = this.contents[ctr];
          if (property.IsDefault && !this.GlobalDefaults.Any(x => x.Name == property.Name)) 
          {
            if (!this.permanentDefaults.Contains(property.Name))
            {
              this.contents.RemoveAt(ctr);
            }
          }
          else
          {
            existingGlobalDefault.Add(property.Name);
          }
        }

        // Example: contents hold Width (IsDefault false) and Height (IsDefault true, not global).
        // Assigning defaults Width and Height removes Height above and adds a fresh default clone
        // of it, while Width keeps its current value and is not added again.
        foreach (IProperty property in this.defaults)
        {
          if (!existingGlobalDefault.Contains(property.Name))
          {
            IProperty internalDefault = property.Clone();

            // Every descendant is flagged, so nested children are marked as defaults, not only the
            // top-level clone.
            internalDefault.DescendantsAndSelfSafe().ForEach(x => x.IsDefault = true);

            this.Add(internalDefault);
          }
        }
      }
    }

    public ErrorLevels FirstErrorLevel
    {
      get
      {
        // Returns ErrorLevels.Error whatever the contents hold.
        return ErrorLevels.Error;
      }
    }

    public Func<IPropertyObject> GetPropertyObject 
    {
      get => this.contents.GetPropertyObject;
      set => this.contents.GetPropertyObject = value;
    }

    /// <summary>
    /// Defaults that are always present (e.g. common properties)
    /// </summary>
    public virtual IEnumerable<IProperty> GlobalDefaults
    {
      get 
      { 
        return this.globalDefaults ; 
      }
      set
      {
        // Unlike the Defaults setter, this removes nothing already in the core; each call adds a
        // clone of every supplied property.
        this.globalDefaults = value;
        foreach (IProperty property in this.globalDefaults)
        {
          IProperty internalDefault = property.Clone();

          internalDefault.DescendantsAndSelfSafe().ForEach(x => x.IsDefault = true);

          this.Add(internalDefault);
        }
      }
    }

    public bool IsReadOnly =>contents.IsReadOnly;

    public IEnumerable<IValidate> ValidateTargets => this.contents.OfType<IValidate>();
    #endregion

    #region public Events  
    [field: NonSerialized]
    public event NotifyCollectionChangedEventHandler CollectionChanged;

    [field: NonSerialized]
    public event EventHandler<PropertyValueChangedEventArgs> DefaultValueUpdatedEvent;

    [field: NonSerialized]
    public event EventHandler<ErrorIdentifierArgs> NotifyError;

    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    #region Public Indexers/Methods
    public IProperty GetDefaultProperty(string name)
    {
      // The name is a dotted path such as Font.Size; global defaults are searched first, and
      // Defaults only when that finds nothing.
      var nameList = name.Split('.');

      var globalDefaults = this.GlobalDefaults;
      var defaults = this.Defaults;

      var prop = this.GetProperty(nameList, globalDefaults);

      if (prop == null)
      {
        prop = this.GetProperty(nameList, defaults);
      }

      return prop;
    }

    /// <summary>
    /// Gets or sets the  <see cref="object"/> with the specified lookup.
    /// </summary>
    /// <param name="lookup">The lookup.</param>
    public virtual object this[string lookup]
    {
      get
      {
        // The null-conditional makes reads after Dispose return null instead of reaching the
        // released core.
        return this.contents?[lookup];
      }
      set
      {
        this.contents[lookup] = value;
      }
    }

    public void Add(IProperty item)
    {
      this.contents.Add(item);
    }

    public void AddError(string propertyName, IEnumerable<IFeedbackItem> feedbackItems)
    {
      // Errors go to the object returned by the GetPropertyObject delegate; if that object is not
      // an IValidate, they are dropped.
      var target = this.GetPropertyObject() as IValidate;
      target?.AddError(propertyName, feedbackItems);
    }

    public void Clear()
    {
      this.contents.Clear();
    }

    public bool Contains(IProperty item)
    {
      return this.contents.Contains(item);
    }

    public virtual void CopyTo(IProperty[] array, int arrayIndex)
    {
      this.contents.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
    }

    /// <summary>
    /// Finds the by.
    /// </summary>
    /// <param name="lookup">
    /// The lookup.
    /// </param>
    /// <returns>
    /// An property.
    /// </returns>
    public virtual object FindBy(string lookup)
    {
      return this.contents.FirstOrDefault(p => p.Name == lookup);
    }

    /// <summary>
    /// Gets the edited properties.
    /// </summary>
    /// <returns>
    /// The edited properties.
    /// </returns>
    public IEnumerable<IProperty> GetEditedProperties()
    {
      return this.Contents;
    }

    public virtual IEnumerator<IProperty> GetEnumerator()
    {
      // As an iterator, this body runs on the first MoveNext, so a collection disposed before
      // enumeration starts yields nothing.
      var enumerator = this.contents?.GetEnumerator();
      if (enumerator != null)
      {
        while (enumerator.MoveNext())
        {
          yield return enumerator.Current;
        }
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    public virtual void RefreshDefaults()
    {
    }

    public bool Remove(IProperty item)
    {
      return this.contents.Remove(item);
    }

    public void Synchronize()
    {
      this.SynchronizeProperty();
    }
    public virtual IProperty UpdateDefaults(IProperty property)
    {
      return null;
    }
    #endregion

    #region Protected methods

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing">
    /// True if managed and unmanaged resources should be disposed. False if only unmanaged resources should be disposed.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // A second call finds contents null and returns, so disposing twice does nothing further.
        if (this.contents == null)
        {
          return;
        }
        this.contents.CollectionChanged -= this.OnCollectionChanged;
        this.contents.PropertyChanged -= this.OnCollectionPropertyChanged;
        this.contents.NotifyError -= this.Contents_NotifyError;
        this.contents.Dispose();
        this.contents = null;
      }
    }

    protected virtual void OnCollectionPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      this.RaisePropertyChanged(sender, e);
    }

    protected void RaiseDefaultUpdatedEvent(IProperty property)
    {
      // Raised with this collection as sender, and with the property's name and instance in the
      // arguments.
      if (this.DefaultValueUpdatedEvent != null)
      {
        this.DefaultValueUpdatedEvent(this, new PropertyValueChangedEventArgs(property.Name, property));
      }
    }
    protected void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      this.PropertyChanged?.Invoke(sender, e);
    }
    #endregion

    #region Private functions
    /// <summary>
    /// Resolves one path segment per loop pass and returns the property matched by the last
    /// segment, or null. A found property whose Value is a property sequence becomes the search
    /// level for the next segment; otherwise the level stays the same.
    /// </summary>
    private IProperty GetProperty(string[] nameList, IEnumerable<IProperty> items)
    {
      IProperty current = null;
      var parentItems = items;

      foreach (string name in nameList)
      {
        var parent = current;

        if (parentItems != null)
        {
          current = parentItems.FirstOrDefault(prop => prop.Name == name);
          if (current == null)
          {
            // When no property has this name but one has a Parent with it, the walk descends into
            // that parent's Value. Current stays null, and the next segment is searched at the new
            // level.
            var clip = parentItems.FirstOrDefault(prop => prop.Parent?.Name == name);
            var clipParent = clip?.Parent;
            var clipObj = clipParent?.Value;
            if (clipObj is IEnumerable<IProperty> singleParent)
            {
              parentItems = singleParent;
              continue;
            }
          }

          if (current != null)
          {
            if (current.Value is IEnumerable<IProperty> multiParent)
            {
              parentItems = multiParent;
            }
          }
          else
          {
            if (parent == null)
            {
              // A failed first segment, or a failed segment right after a descent through a
              // parent, ends the search with null.
              break;
            }

            if (parent.Type == "StructList" || parent.Type == "List")
            {
              // Inside a List or StructList, a numeric segment picks an entry: Items.2.Name looks
              // Name up in the third entry when the list holds at least three.
              if (int.TryParse(name.ToString(CultureInfo.InvariantCulture), out int index)
                  && parent != null
                  && parent.Value is IListProperty list
                  && list.Count > index)
              {
                parentItems = list.ElementAt(index);
                continue;
              }

              // A non-numeric or out-of-range segment falls back to the first entry's children, so
              // Items.x.Name finds Name in entry 0. An empty list sets the level to null; later
              // segments then match nothing and the result stays null.
              parentItems = parent?.Value is IListProperty first && first.Count > 0 ? first.ElementAt(0)?.Children : null;
            }
          }
        }
      }

      return current;
    }
    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Re-raised with this collection as sender, whereas PropertyChanged and NotifyError keep the
      // core's sender.
      this.CollectionChanged?.Invoke(this, e);
    }
    #endregion
  }
}
