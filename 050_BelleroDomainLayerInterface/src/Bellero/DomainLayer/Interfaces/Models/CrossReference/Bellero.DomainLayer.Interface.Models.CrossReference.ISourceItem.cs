/*
 * Settable description of a source: path strings, optional binding mode, language-id flag and
 * array indirection list.
 */
using System.Collections.Generic;

using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Interfaces.Models.CrossReference
{
	public interface ISourceItem
	{
		IList<string> ArrayIndirectList { get; set; }

		BindingMode? BindingMode { get; set; }

		bool IsLanguageId { get; set; }

		string Source { get; set; }

		string SourceFullPath { get; set; }
	}
}
