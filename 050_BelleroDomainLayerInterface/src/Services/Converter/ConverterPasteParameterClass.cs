/*
 * Read-only bundle of the parameters for a converter paste: the copied converters, the copy-paste
 * action and the copy model type, all fixed at construction.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Converter;

namespace Bellero.DomainLayer.Interface.Services.Converter
{
	public class ConverterPasteParameterClass
	{
		private CopyPasteActionType actionType;
		private IEnumerable<IConverterData> copiedConverters;
		private CopyModelType copyModelType;

		public ConverterPasteParameterClass(IEnumerable<IConverterData> copiedConverters, CopyPasteActionType actionType, CopyModelType copyModelType)
		{
			// The sequence is kept as passed without being enumerated, so a deferred query runs
			// only when a caller enumerates CopiedConverters.
			this.copiedConverters = copiedConverters;
			this.actionType = actionType;
			this.copyModelType = copyModelType;
		}

		public CopyPasteActionType ActionType
		{
			get
			{
				return actionType;
			}
		}

		public IEnumerable<IConverterData> CopiedConverters
		{
			get
			{
				return copiedConverters;
			}
		}

		public CopyModelType CopyModelType
		{
			get
			{
				return copyModelType;
			}
		}
	}

}
