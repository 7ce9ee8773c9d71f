/*
 * Orders reference items by several columns in turn. Compare walks the sort descriptions and sets
 * _currentColumn so that GetString returns that column's text. It returns the first non-zero
 * result, negated for Descending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Domain.Core.CrossReferenceManagement;
using Bellero.Core.Annotations;
using Bellero.Shared.Extensions;

namespace Bellero.Modules.CrossReference.Views
{
	public class ReferenceAlphaNumericComparer : AlphaNumericComparer<IReferenceItem>
	{
		private readonly IList<SortDescription> _sortOrders;
		/// <summary>
		/// Per-call state naming the column being compared; read by GetString.
		/// </summary>
		private string _currentColumn;
		public ReferenceAlphaNumericComparer([NotNull]IList<SortDescription> sortOrders, char splitChar = '.') : base(splitChar)
		{
			if (sortOrders == null)
				throw new ArgumentNullException("sortOrders");

			this._sortOrders = sortOrders;
		}

		public override int Compare(IReferenceItem x, IReferenceItem y)
		{
			foreach (var sortOrder in this._sortOrders)
			{
				this._currentColumn = sortOrder.PropertyName;
				var result = base.Compare(x, y);
				if (result != 0)
				{
					return sortOrder.Direction == ListSortDirection.Descending ? -result : result;
				}
			}

			// All columns equal, or no sort descriptions at all, gives 0.
			return 0;
		}

		protected override string GetString(IReferenceItem x)
		{
			// Null items and unrecognised column names compare as the empty string.
			return x == null
				? string.Empty
				:
				_currentColumn == "TargetTypeDisplayName"
					? x.TargetTypeDisplayName
					: _currentColumn == "SourcePath"
						? x.SourcePath
						: _currentColumn == "TargetPath" ? x.TargetPath : string.Empty;
		}
	}
}
