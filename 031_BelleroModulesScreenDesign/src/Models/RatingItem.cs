/*
 * Implements IRatingItem with a primary flag and a name; the constructor sets both, and private
 * setters keep them fixed from outside.
 */
using Bellero.Infrastructure.Interfaces.Screens;

namespace Bellero.Modules.ScreenDesign.Models
{
	public class RatingItem : IRatingItem
	{

		public RatingItem(bool isPrimary, string name)
		{
			this.IsPrimary = isPrimary;
			this.Name = name;
		}

		public bool IsPrimary { get; private set; }

		public string Name { get; private set; }
	}
}
