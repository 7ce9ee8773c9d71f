/*
 * Fills an IConditionalPropertyInfo from a metadata dictionary and turns its ConditionExecutor
 * entry into a callable executor. SetupInfo copies each recognised key onto the info object. The
 * executor value is stored in a new script table under the shared ExecuteKey.
 * GraphicObjectConditionExecutor later invokes that table entry with the determining participant
 * and the list of impacted participants.
 */
using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using System.Collections.Generic;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.ScriptServices.ScriptHost;

namespace Bellero.DomainLayer.Services.ScreenDesign.Property
{
	public  sealed class ConditionalPropertyInfoFactory : IConditionalPropertyInfoFactory
	{
		public sealed class GraphicObjectConditionExecutor : IConditionExecutor
		{
			private IScriptTable functionTable;

			public GraphicObjectConditionExecutor(IScriptTable funcTable)
			{
				functionTable = funcTable;
			}

			public void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties)
			{
				// A null table, or a table without the Execute entry, makes the call a no-op, so a
				// condition with no function changes nothing.
				if (functionTable?.ContainsKey(ExecuteKey) ?? false)
				{
					// Arguments are passed positionally in one object array, so the stored
					// function receives the determiner first and the impacted list second.
					functionTable.Invoke(ExecuteKey, new object[] { conditionDeterminer, conditionImpactedProperties });
				}
			}
		}

		/// <summary>
		/// CreateConditionExecutor writes the function under this key and Execute reads it back, so
		/// both sides depend on the same name.
		/// </summary>
		private static string ExecuteKey = "Execute";
		public void SetupInfo(IConditionalPropertyInfo metadataInfo, IDictionary<string, object> item)
		{
			// With a null info or a null dictionary, nothing is set.
			if (metadataInfo == null || item == null)
			{
				return;
			}
			string propUniqueIdentifier;
			// A key absent from the dictionary leaves the info's current value unchanged, and the
			// same holds for every key below.
			if (item.TryGetValue("PropertyUniqueIdentifier", out propUniqueIdentifier))
			{
				metadataInfo.PropertyUniqueIdentifier = propUniqueIdentifier;
			}
			string conditionChangeParticipantPath;
			if (item.TryGetValue("ConditionChangeParticipantPath", out conditionChangeParticipantPath))
			{
				metadataInfo.ConditionChangeParticipantPath = conditionChangeParticipantPath;
			}
			bool isConditionalDeterminer;
			if (item.TryGetValue("IsConditionalDeterminer", out isConditionalDeterminer))
			{
				metadataInfo.IsConditionalDeterminer = isConditionalDeterminer;
			}
			bool isConditionImpacted;
			if (item.TryGetValue("IsConditionImpacted", out isConditionImpacted))
			{
				metadataInfo.IsConditionImpacted = isConditionImpacted;
			}
			object conditionFunc;
			if (item.TryGetValue("ConditionExecutor", out conditionFunc))
			{
				metadataInfo.ConditionExecutor = CreateConditionExecutor(conditionFunc);
			}
		}

		private IConditionExecutor CreateConditionExecutor(object func)
		{
			// A table is requested on every call, and the raw function object is stored in it as a
			// member.
			var scriptTable = ScriptServices.ScriptHost.ScriptService.CreateTable(ScriptServices.ScriptHost.ScriptLanguages.None);
			scriptTable.SetMemberValue(ExecuteKey, func);
			return new GraphicObjectConditionExecutor(scriptTable);
        }
    }
}
