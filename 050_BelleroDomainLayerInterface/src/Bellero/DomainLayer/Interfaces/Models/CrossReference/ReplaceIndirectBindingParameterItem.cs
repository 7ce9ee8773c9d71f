/*
 * Binding source item, with its inherited dictionary, plus a string naming what to replace.
 */
namespace Bellero.DomainLayer.Interfaces.Models.CrossReference
{
    public class ReplaceIndirectBindingParameterItem : BindingSourceParameterItem
    {
        public string WhatToReplace { get; set; }
    }
}
