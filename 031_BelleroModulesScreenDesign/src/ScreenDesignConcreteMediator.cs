/*
 * Keeps a static list of components and relays messages between them. Send delivers a message to
 * every registered component except the sender, in registration order. Registering the same
 * component twice throws.
 */
namespace Bellero.Modules.ScreenDesign
{
	using System.Collections.Generic;
	using System.Linq;

	using Bellero.Shared;

	internal static class ScreenDesignConcreteMediator
	{
#region Static Fields

		private static readonly List<IScreenDesignMediatorComponent> MediatorComponents = new List<IScreenDesignMediatorComponent>();

#endregion

#region Methods

		internal static void Send(IScreenDesignMediatorComponent sender, object message)
		{
			// ToList takes a snapshot of the list, so a component that registers during delivery
			// does not break the enumeration.
			foreach (var otherComponent in MediatorComponents.Where(x => !x.Equals(sender)).ToList())
			{
				otherComponent.ScreenDesignMessageFromMediator(message);
			}
		}

		internal static void RegisterAsMediatorComponent(IScreenDesignMediatorComponent component)
		{
			if (MediatorComponents.Contains(component))
			{
				throw Exceptions.InvalidOperation("the component is already registered");
			}

			MediatorComponents.Add(component);
		}
#endregion
	}
}
