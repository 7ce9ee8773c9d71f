/*
 * Lets the user type a screen object, or an object followed by a dotted property path, into a
 * variable block, and splits that text into the token's Target and Property. Value drives
 * everything. Each change refreshes the autocomplete candidates and filter, then looks up the
 * first segment among CurrentScreen's tree nodes. CurrentScreen must be set before typing, because
 * both the candidate list and the node lookup use it. Text that matches no object leaves Target
 * and Property as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	internal sealed class ScreenObjectVariableBlockViewModel : AbstractVariableBlockViewModel<
		PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>
	{
		public ScreenObjectVariableBlockViewModel(AbstractToken token) : base(token)
		{
			// Empty   
		}

		protected override void UpdateBinding(object sender)
		{
			// Called by the base class with a sender. Only SourceCandidates is re-raised, so the
			// suggestion list is rebuilt on its next read.
			OnPropertyChanged(() => this.SourceCandidates);
		}

		#region Properties

		private IScreenModel currentScreen;

		public IScreenModel CurrentScreen
		{
			get
			{
				return this.currentScreen;
			}

			set
			{
				// SourceCandidates and FilterFunc depend on the screen, so both are re-raised
				// after the field is set, even when SetProperty found no change.
				this.SetProperty(ref this.currentScreen, value);
				this.OnPropertyChanged(() => this.SourceCandidates);
				this.OnPropertyChanged(() => this.FilterFunc);
			}
		}

		public string DisplayName
		{
			get
			{
				return "Object";
			}
		}

		public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
		{
			get
			{
				return AutoCompleteCandidateHelper.FilterFunc;
			}
		}

		public IEnumerable<string> SourceCandidates
		{
			get
			{
				// Recomputed on every read from the current text and screen; nothing is cached.
				return AutoCompleteCandidateHelper.GetScreenObjectSourceCandidate(this.Value, this.CurrentScreen);
			}
		}

		public override string Value
		{
			get
			{
				return this.stringValue;
			}

			set
			{
				// Only a real change does any work. Setting the same text again neither refreshes
				// the candidates nor touches the token.
				if (this.SetProperty(ref this.stringValue, value))
				{
					this.OnPropertyChanged(() => this.SourceCandidates);
					this.OnPropertyChanged(() => this.FilterFunc);
					// Null or empty text clears both Target and Property on the token.
					if (string.IsNullOrEmpty(value))
					{
						this.Model.Target = string.Empty;
						this.Model.Property = string.Empty;
						return;
					}

					// Example: with an object Lamp1 on the screen, "Lamp1.Color" takes this
					// branch. "Lamp1" has no dot, and "Foo.Color" names no screen object, so both
					// go to the else branch.
					if (IsPropertyMode(this.Value, this.CurrentScreen))
					{
						var items = this.Value.Split(".".ToCharArray());
						var node =
							ObjectTypeHelper.GetTreeNodes(this.CurrentScreen)
								.FirstOrDefault(x => string.Equals(x.Name, items.First(), StringComparison.Ordinal));
						if (node != null)
						{
							this.Model.Target = node.Name;
							// Target is set even when the path is invalid; Property then keeps its
							// old value.
							if (TOAHelper.IsValidPropertyPath(this.CurrentScreen, value))
							{
                                var builder = new StringBuilder();
								foreach (var s in items.Skip(1))
								{
									builder.Append(s);
									builder.Append(".");
								}

								// Drops the trailing dot. For "Lamp1.Style.Color", items are
								// Lamp1, Style and Color, the builder holds "Style.Color.", and
								// Property becomes "Style.Color".
								builder.Remove(builder.Length - 1, 1);
								this.Model.Property = builder.ToString();
							}
						}
					}
					else 
					{
						// The whole text must match a node name exactly, using an ordinal,
						// case-sensitive comparison. A match clears Property and sets Target;
						// otherwise the token is left unchanged.
						var node =
						ObjectTypeHelper.GetTreeNodes(this.CurrentScreen)
							.FirstOrDefault(x => string.Equals(x.Name, this.Value, StringComparison.Ordinal));
						if (node != null)
						{
							this.Model.Property = string.Empty;
							this.Model.Target = this.Value;
						}
					}
				}
			}
		}

		#endregion

		#region Utils

		/// <summary>
		/// s must not be null; the Value setter rules out null and empty text before calling this.
		/// </summary>
		private static bool IsPropertyMode(string s, SharedInterfaces.Interfaces.IPropertyObject screenObj)
		{
			// Text with no dot returns false at once and skips the screen lookup. Otherwise the
			// first segment must be recognised by ObjectTypeHelper as a screen object.
			var count = s.Count(c => c == '.');
			if (count < 1)
			{
				return false;
			}

			return ObjectTypeHelper.IsScreenObject(s.Split(".".ToCharArray()).First(), screenObj);
		}

		#endregion
	}
}
