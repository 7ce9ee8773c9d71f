/*
 * Plain settable data for a graphic-object binding target: a script flag, source GUIDs by key, a
 * target property name and a token id.
 */
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.Binding.GraphicObject
{
  public class GraphicObjectBindingTarget
  {
    public bool IsScript { get; set; }
    public Dictionary<string, Guid> SourceGuids { get; set; }
    public string TargetProperty { get; set; }
    public int TokenId { get; set; }
  }
}
