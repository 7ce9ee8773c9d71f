using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Bellero.Infrastructure.Helpers;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using BRASANO.MiviTia.Helpers;
using Clipboard = Bellero.Infrastructure.Helpers.Clipboard;
using DataObject = System.Windows.DataObject;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
	/// <summary>
	/// Dispose and the finalizer path share _disposed, so the graph is unlinked at most once.
	/// </summary>
	public class PipePointsValue : IPropertyValue, IDictionarySerializer, IPipePointsValue, IDisposable, IEquatable<PipePointsValue>
	{
		/// <summary>
		/// Keys of the nested save and clipboard format: each entry is a dictionary holding a
		/// LOCATION dictionary with Left and Top, and an optional POINTS list that describes the
		/// branch owned by that point.
		/// </summary>
		private const string LOCATION = "Location";
		private const string POINTS = "Points";

		/// <summary>
		/// Chooses the first step of the interlock walk: Trunk follows Next, and Branch steps into
		/// the owning point's Branch. Every later step follows Next.
		/// </summary>
		public enum Line
		{
			Trunk,
			Branch,
		}

		/// <summary>
		/// Builds the graph from script or saved data through Convert. Input of any other type
		/// leaves only the single default root element.
		/// </summary>
		public PipePointsValue(object data)
			: this()
		{
			Convert(data);
		}

		/// <summary>
		/// Starts with one element at its default coordinates, so the walks over Root have a start
		/// node.
		/// </summary>
		internal PipePointsValue()
		{
			this.Root = new PipePointsElement();
		}

		#region IPropertyValue

		/// <summary>
		/// There are no child properties, so the enumeration is always empty.
		/// </summary>
		public IEnumerable<IProperty> Children { get { yield break; } }
		#endregion

		/// <summary>
		/// Emits one letter per point in GetValues order: M for the first point and for every
		/// branch owner, each of which starts a new figure, and L for the rest. Example: trunk
		/// P0→P1→B→P2, where B owns branch Q0→Q1, is walked as P0,P1,P2,B,Q0,Q1 and gives "MLLMLL".
		/// </summary>
		public string Commands
		{
			get
			{
				var commandBuilder = new StringBuilder();
				foreach (var item in GetValues(this.Root))
				{
					if (item.Previous == null || item.HasBranch)
					{
						commandBuilder.Append("M");
					}
					else
					{
						commandBuilder.Append("L");
					}
				}
				return commandBuilder.ToString();
			}
		}

		/// <summary>
		/// Flattens Left and Top of each point in the same order as Commands, so there are two
		/// entries per command letter. CreatePathGeometry pairs them back up.
		/// </summary>
		public int[] Points
		{
			get
			{
				var points = new List<int>();
				foreach (var item in GetValues(this.Root))
				{
					points.Add(item.Left);
					points.Add(item.Top);
				}

				return points.ToArray();
			}
		}

		/// <summary>
		/// Start of the graph. AddPoint replaces it when a point is prepended, and Clone sets it
		/// directly.
		/// </summary>
		public IPipePointsElement Root { get; internal set; }

		/// <summary>
		/// Mirrors the branch of the element at handleId about that element's core position. A true
		/// isVerticalFlip negates X offsets (ScaleTransform -1,1); otherwise Y offsets are negated.
		/// Only the branch subtree is transformed.
		/// </summary>
		public void FlipBranch(int handleId, bool isVerticalFlip)
        {
            var target = this.FindByHandleId(handleId);

            if (target != null)
            {
                var transform = isVerticalFlip ? new ScaleTransform(-1, 1, target.CoreX, target.CoreY) : new ScaleTransform(1, -1, target.CoreX, target.CoreY);
                this.RotateOrFlipBranch(transform, target.Branch);
            }
        }

        /// <summary>
        /// Rebuilds the copied branch owner at the paste point and shifts its branch by the same
        /// amount. If a segment lies within RADIUS of it, the owner is snapped onto that segment
        /// and linked in; otherwise the returned element stays detached from Root.
        /// </summary>
        public IPipePointsElement PasteBranch(double pastedPointX, double pastedPointY)
        {
            var pastedBranch = this.PasteBranchFromClipboard(pastedPointX, pastedPointY);

            if (pastedBranch == null)
            {
                return null;
            }

            // The delta is the copied owner's saved position minus the paste point. For example,
            // saved (50,40) pasted at (20,10) gives (30,30), which UpdateCopiedBranchPoints
            // subtracts from every branch point so the branch keeps its shape relative to the
            // owner.
            var deltaX = pastedBranch.CoreX - pastedPointX;
            var deltaY = pastedBranch.CoreY - pastedPointY;
            var target = pastedBranch;

            target.CoreX = (int)pastedPointX;
            target.CoreY = (int)pastedPointY;

            this.UpdateCopiedBranchPoints(target.Branch, (int)deltaX, (int)deltaY);
            // GetNeighborPoints only searches when target has a branch; a copied point without a
            // branch comes back unlinked.
            var neighbor = this.GetNeighborPoints(target);

            if (neighbor != null)
            {
                // The alignment moves the owner onto the found segment, and Translate moves its
                // branch by the same amount, so the branch shape is kept before Push links the
                // owner between the segment ends.
                var alignment = CalcAlignment(target, neighbor);
                target.OffsetX += alignment.X;
                target.OffsetY += alignment.Y;
                Translate(target.Branch, alignment.X, alignment.Y);
                Push(target, neighbor);
            }

            return target;
        }

        /// <summary>
        /// Turns the branch a quarter turn about the owning point's core position, using +90
        /// degrees for clockwise as WPF's y-down RotateTransform treats it.
        /// </summary>
        public void RotateBranch(int handleId, bool isClockwise)
		{
			var target = this.FindByHandleId(handleId);

			if (target != null)
			{
				var transform = new RotateTransform(isClockwise ? 90 : -90, target.CoreX, target.CoreY);
				this.RotateOrFlipBranch(transform, target.Branch);
			}
		}

        /// <summary>
        /// True only when the clipboard holds a CopyInformation tagged as a pipe branch; any null
        /// along the chain yields false.
        /// </summary>
        public bool CanPasteBranch => (Clipboard.GetDataObject()?.GetClipboardData(typeof(CopyInformation)) as CopyInformation)?.CopyProjectDetail?.CopiedModelType == Interface.CopyModelType.PipePointsBranch;

        /// <summary>
        /// Stores the branch twice in the data object: the project detail under
        /// ICopyProjectInformation, and the whole CopyInformation, whose ClipboardData is the JSON
        /// of GetCopiedBranchData.
        /// </summary>
        private void CopyBranchToClipboard(IPipePointsElement copiedBranch)
        {
            var copiedBranchData = GetCopiedBranchData(copiedBranch);
            var model = new CopyInformation
            {
                ClipboardData = Utilities.JsonHelper.Serialize(copiedBranchData, false)
            };
            model.CopyProjectDetail.CopiedModelType = DomainLayer.Interface.CopyModelType.PipePointsBranch;
            model.CopyProjectDetail.CanPasteAcrossApplication = true;
            model.CopyPasteAction = DomainLayer.Interface.CopyPasteActionType.Copy;
            model.CopyProjectDetail.SpecialModelTypeCheck = string.Empty;

            var clipboardData = new DataObject();
            clipboardData.SetData(typeof(Interface.ICopyProjectInformation), model.CopyProjectDetail);
            clipboardData.SetData(typeof(CopyInformation), model);
            Clipboard.SetDataObject(clipboardData, true);
        }

        /// <summary>
        /// Despite their names, the parameters are the paste point. They seed the new element's
        /// core, and parsed Left/Top values from the JSON overwrite them when those values are
        /// integers.
        /// </summary>
        private IPipePointsElement PasteBranchFromClipboard(double deltaX, double deltaY)
        {
            var data = Clipboard.GetDataObject();
            CopyInformation contentToPaste = null;
            if (data != null)
            {
                contentToPaste = data.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
            }

            if (contentToPaste != null && contentToPaste.CopyProjectDetail?.CopiedModelType == Interface.CopyModelType.PipePointsBranch)
            {
                // The JSON is read as the one-entry list written by GetCopiedBranchData. Anything
                // that does not deserialize to List<object> makes the paste return null.
                var copiedBranchData = Utilities.JsonHelper.Deserialize(contentToPaste.ClipboardData as string) as List<Object>;

                if (copiedBranchData != null)
                {
                    var start = new PipePointsElement();
                    start.CoreX = (int)deltaX;
                    start.CoreY = (int)deltaY;
                    // With a single entry, ToPoints fills start itself and returns it, with the
                    // copied branch attached under Branch.
                    return ToPoints(copiedBranchData, start);
                }
            }
            return null;
        }

		/// <summary>
		/// Applies the transform to the core of self and of every element reached through Next and
		/// Branch, rounding each result with NeoLuaHelper.ToInt. Pending offsets and moves are not
		/// transformed.
		/// </summary>
		private void RotateOrFlipBranch(Transform transform, IPipePointsElement self)
		{
			if (self == null)
			{
				return;
			}

			var point = new Point(self.CoreX, self.CoreY);
			var transformedPoint = transform.Transform(point);

			self.CoreX = NeoLuaHelper.ToInt(transformedPoint.X);
			self.CoreY = NeoLuaHelper.ToInt(transformedPoint.Y);

			if (self.HasNext)
			{
				this.RotateOrFlipBranch(transform, self.Next);
			}

			if (self.HasBranch)
			{
				this.RotateOrFlipBranch(transform, self.Branch);
			}
		}

        /// <summary>
        /// Subtracts the same integer delta from the core of every element in the subtree, which
        /// keeps relative positions unchanged.
        /// </summary>
        private void UpdateCopiedBranchPoints(IPipePointsElement self, int deltaX, int deltaY)
        {
            if (self == null)
            {
                return;
            }

            self.CoreX = self.CoreX - deltaX;
            self.CoreY = self.CoreY - deltaY;

            if (self.HasNext)
            {
                this.UpdateCopiedBranchPoints(self.Next, deltaX, deltaY);
            }

            if (self.HasBranch)
            {
                this.UpdateCopiedBranchPoints(self.Branch, deltaX, deltaY);
            }
        }

        /// <summary>
        /// Maps handle ids to elements, numbering from 100 in GetValues order; the third drawn
        /// point gets 102. Ids follow the structure, so they shift after any insert or delete.
        /// </summary>
        public static IDictionary<int, IPipePointsElement> GetDrawSequenceWithId(IPipePointsElement self)
		{
			return GetValues(self).Select((v, i) => new { Id = i + 100, Value = v }).ToDictionary(a => a.Id, a => a.Value);
		}

		/// <summary>
		/// Concatenates one run per root point: GetRootPoints lists the first point and every
		/// branch owner, and GetPoints walks each run.
		/// </summary>
		public static IEnumerable<IPipePointsElement> GetValues(IPipePointsElement self)
		{
			var roots = GetRootPoints(self);

			foreach (var root in roots)
			{
				foreach (var point in GetPoints(root, root))
				{
					yield return point;
				}
			}
		}

		/// <summary>
		/// Walks from self, with the first step chosen by line and the rest along Next, collecting
		/// consecutive branch owners into interlocks until it reaches an element without a branch,
		/// which is stored in end. Returns true only if at least one interlock was found:
		/// self→B1→B2→E, with B1 and B2 owning branches, gives interlocks [B1,B2], end E and true,
		/// while self→E gives end E and false. Running off the end of the chain returns false and
		/// leaves end untouched.
		/// </summary>
		public static bool TryGetNextInterlockingPointsInfo(IPipePointsElement self, Line line, ref IPipePointsElement end, ref IList<IPipePointsElement> interlocks)
		{
			IPipePointsElement next = null;

			if (line == Line.Trunk && self.HasNext)
			{
				next = self.Next;
			}
			else if (line == Line.Branch && self.HasBranch)
			{
				next = self.Branch;
			}

			if (next != null)
			{
				if (!next.HasBranch)
				{
					end = next;
					return interlocks.Count > 0;
				}
				else
				{
					interlocks.Add(next);
				}

				return TryGetNextInterlockingPointsInfo(next, Line.Trunk, ref end, ref interlocks);
			}

			return false;
		}

		/// <summary>
		/// Backward counterpart: walks Previous, collecting branch owners whose Next is the current
		/// element. It stops at a previous element with no branch, or at the owner of the branch
		/// that the current element starts, and that element becomes end. Returns true only when
		/// interlocks is non-empty, and returns false on reaching an element with no Previous.
		/// </summary>
		public static bool TryGetPreviousInterlockingPointsInfo(IPipePointsElement self, ref IPipePointsElement end, ref IList<IPipePointsElement> interlocks)
		{
			if (self.HasPrevious)
			{
				var prev = self.Previous;
				if (!prev.HasBranch || prev.Branch == self)
				{
					end = prev;
					return interlocks.Count > 0;
				}
				else
				{
					interlocks.Add(prev);
				}
				return TryGetPreviousInterlockingPointsInfo(prev, ref end, ref interlocks);
			}

			return false;
		}

		#region ICollection

		/// <summary>
		/// Accepts nothing, because this value has no child properties.
		/// </summary>
		public void Add(IProperty item)
		{
		}
		#endregion

		#region IPipePointsValue

		/// <summary>
		/// Inserts a new branch owner just before the element at handleId, snapped onto the segment
		/// from that element's previous element to it, and gives the owner a fresh branch element
		/// at core (0,0). Returns null when the target is missing or has no previous element,
		/// because then there is no segment to place the owner on.
		/// </summary>
		public IPipePointsElement AddBranch(int handleId, double deltaX, double deltaY)
		{
			var target = this.FindByHandleId(handleId);

			if (target != null && target.HasPrevious)
			{
				var source = new PipePointsElement { CoreX = deltaX.ToInt(), CoreY = deltaY.ToInt() };
				var neighbor = new Tuple<IPipePointsElement, IPipePointsElement>(target.Previous, target);
				var alignment = CalcAlignment(source, neighbor);
				source.OffsetX += alignment.X;
				source.OffsetY += alignment.Y;

				Push(source, new Tuple<IPipePointsElement, IPipePointsElement>(target.Previous, target));

				var branch = new PipePointsElement
				{
					CoreX = 0,
					CoreY = 0,
					Previous = source,
				};
				source.Branch = branch;

				return source;
			}

			return null;
		}

		/// <summary>
		/// Extends the line at an open end. A target with no Next gets the new point after it;
		/// otherwise a target with no Previous gets it before it. For a target with both neighbours
		/// nothing is linked and the returned element is detached.
		/// </summary>
		public IPipePointsElement AddPoint(int handleId, double deltaX, double deltaY)
		{
			var target = this.FindByHandleId(handleId);

			if (target != null)
			{
				var source = new PipePointsElement { CoreX = deltaX.ToInt(), CoreY = deltaY.ToInt() };
				if (!target.HasNext)
				{
					Push(source, new Tuple<IPipePointsElement, IPipePointsElement>(target, null));
				}
				else if (!target.HasPrevious)
				{
					Push(source, new Tuple<IPipePointsElement, IPipePointsElement>(null, target));
				}

				// Prepending makes the new element the first one, so Root moves to it; otherwise
				// GetValues would start past it.
				if (!source.HasPrevious && source.HasNext)
				{
					this.Root = source;
				}
				return source;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// True only for an existing element that owns a branch.
		/// </summary>
		public bool CanDeleteBranch(int handleId)
		{
			var target = this.FindByHandleId(handleId);

			if (target == null || !target.HasBranch)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Needs at least three drawn points, since Commands has one letter per point. A branch
		/// owner cannot be deleted, and neither can an end point whose only neighbour owns a
		/// branch.
		/// </summary>
		public bool CanDeletePoint(int handleId)
		{
			if (this.Commands.Length < 3)
			{
				return false;
			}

			var target = this.FindByHandleId(handleId);

			if (target == null || target.HasBranch || (!target.HasPrevious && target.HasNext && target.Next.HasBranch) || (!target.HasNext && target.HasPrevious && target.Previous.HasBranch))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// A line can be moved only when branch-free points exist on both sides of the handle along
		/// the trunk, as found by GetMoveLineEdgePoint.
		/// </summary>
		public bool CanMoveLine(int handleId)
		{
			IPipePointsElement retroactive = null;
			IPipePointsElement progressive = null;
			var target = this.FindByHandleId(handleId);

			if (target != null)
			{
				retroactive = GetMoveLineEdgePoint(target, true);
				progressive = GetMoveLineEdgePoint(target, false);
			}

			return retroactive != null && progressive != null;
		}

		/// <summary>
		/// Builds the copy from Root.Clone(), which replaces the default element created by the
		/// internal constructor.
		/// </summary>
		public IPropertyValue Clone()
		{
			return new PipePointsValue
			{
                Root = this.Root.Clone()
			};
		}

		/// <summary>
		/// Finds the first element with a pending move. A moved branch owner must land within
		/// RADIUS of another segment: it is then snapped onto that segment and relinked there. If
		/// no segment is found, nothing is committed and false is returned. Plain points, and the
		/// case with no pending move, always succeed.
		/// </summary>
		public bool Commit(bool normalOperation = true)
		{
			var success = false;
			var moved = FindMovedPoint(this.Root);

			if (moved != null)
			{
				if (!moved.HasBranch)
				{
					success = true;
				}
				else
				{
					var neighbor = this.GetNeighborPoints(moved);
					if (neighbor != null)
					{
						var alignment = CalcAlignment(moved, neighbor);
						moved.OffsetX += alignment.X;
						moved.OffsetY += alignment.Y;
						// When normalOperation is false, only the owner is snapped and its branch
						// stays where it is.
						if (normalOperation)
						{
							Translate(moved.Branch, alignment.X, alignment.Y);
						}
						Push(moved, neighbor);
						success = true;
					}
				}
			}
			else
			{
				success = true;
			}

			if (success)
			{
				// Bakes Left/Top into the cores of the whole graph and clears offsets and moves,
				// so the next edit starts from these positions.
				Commit(this.Root);
			}

			return success;
		}

        /// <summary>
        /// Clipboard data is built from a clone of the element at handleId. A handle that is not
        /// found copies nothing.
        /// </summary>
        public void CopyBranch(int handleId)
        {
            var target = this.FindByHandleId(handleId);

            if (target != null)
            {
                this.CopyBranchToClipboard(target.Clone());
            }
        }

        /// <summary>
        /// Pop joins the owner's neighbours and takes the owner out of its line. Release then
        /// clears every link in the owner and its branch.
        /// </summary>
        public void DeleteBranch(int handleId)
		{
			var target = this.FindByHandleId(handleId);
			Pop(target);
			Release(target);
		}

		/// <summary>
		/// Removes the element at handleId. When a neighbour is a branch owner, the interlocked
		/// owners on that side are first repositioned as if the point had been dragged onto the
		/// nearest plain point: the move is replayed on a clone, and the clone's offsets and
		/// branches are copied back. The element is then unlinked. Deleting the first element
		/// instead pulls the second element's position and links into it.
		/// </summary>
		public void DeletePoint(int handleId, bool normalOperation = true)
		{
			var target = this.FindByHandleId(handleId);

			if (target.HasPrevious && target.Previous.HasBranch)
			{
				// Working on a clone lets MovePoint run with its full side effects without
				// changing this graph; only the interlock results are copied over.
				var clone = this.Clone() as IPipePointsValue;

				if (clone != null)
				{
					var source = clone.FindByHandleId(handleId);
					IPipePointsElement destination = null;
					IList<IPipePointsElement> interlocks = new List<IPipePointsElement>();
					// destination is the nearest plain point after the deleted one, and the
					// clone's point is moved exactly onto it.
					TryGetNextInterlockingPointsInfo(source, Line.Trunk, ref destination, ref interlocks);
					if (destination != null)
					{
                        var deltaX = destination.Left - source.Left;
                        var deltaY = destination.Top - source.Top;

						// Committing first clears pending offsets and moves in the clone, so the
						// move starts from committed positions.
						clone.Commit(false);
						clone.MovePoint(handleId, deltaX, deltaY, normalOperation);
					}

                    IPipePointsElement cloneStart = null;
                    IList<IPipePointsElement> cloneInterlocks = new List<IPipePointsElement>();
                    TryGetPreviousInterlockingPointsInfo(source, ref cloneStart, ref cloneInterlocks);
					// Pairs clone interlocks with original interlocks by handle id, relying on
					// both graphs being walked in the same order.
					var dic = GetDrawSequenceWithId(clone.Root).Where(x => cloneInterlocks.Contains(x.Value));
                    IPipePointsElement start = null;
                    IList<IPipePointsElement> targetInterlocks = new List<IPipePointsElement>();
                    TryGetPreviousInterlockingPointsInfo(target, ref start, ref targetInterlocks);
                    var interlockDictionary = GetDrawSequenceWithId(this.Root).Where(x => targetInterlocks.Contains(x.Value));

					foreach (var item in interlockDictionary)
					{
						var corresPoints = dic.First(x => x.Key.Equals(item.Key)).Value;
						// The offset gains the position difference seen in the clone, so the
						// original owner follows the clone's result.
						item.Value.OffsetX += (corresPoints.Left - item.Value.Left);
						item.Value.OffsetY += (corresPoints.Top - item.Value.Top);

						// The old branch is unlinked and replaced by a clone of the clone's
						// branch, re-parented to this owner.
						Release(item.Value.Branch);
						var copiedBranch = corresPoints.Branch.Clone();
						copiedBranch.Previous = item.Value;
						item.Value.Branch = copiedBranch;
					}

					clone.Dispose();
				}
			}

			// Mirror case for an interlock after the deleted point: here the destination is the
			// nearest plain point before it, and the interlocks are collected forward.
			if (target.HasNext && target.Next.HasBranch)
			{
				var clone = this.Clone() as IPipePointsValue;

				if (clone != null)
				{
					var source = clone.FindByHandleId(handleId);
					IPipePointsElement destination = null;
					IList<IPipePointsElement> interlocks = new List<IPipePointsElement>();
					TryGetPreviousInterlockingPointsInfo(source, ref destination, ref interlocks);
					if (destination != null)
					{
                        var deltaX = destination.Left - source.Left;
                        var deltaY = destination.Top - source.Top;

						clone.Commit(false);
						clone.MovePoint(handleId, deltaX, deltaY, normalOperation);
					}

                    IPipePointsElement cloneEnd = null;
                    IList<IPipePointsElement> cloneInterlocks = new List<IPipePointsElement>();
                    TryGetNextInterlockingPointsInfo(source, Line.Trunk, ref cloneEnd, ref cloneInterlocks);
					var dic = GetDrawSequenceWithId(clone.Root).Where(x => cloneInterlocks.Contains(x.Value));
                    IPipePointsElement start = null;
                    IList<IPipePointsElement> targetInterlocks = new List<IPipePointsElement>();
                    TryGetNextInterlockingPointsInfo(target, Line.Trunk, ref start, ref targetInterlocks);
                    var interlockDictionary = GetDrawSequenceWithId(this.Root).Where(x => targetInterlocks.Contains(x.Value));

					foreach (var item in interlockDictionary)
					{
						var corresPoints = dic.First(x => x.Key.Equals(item.Key)).Value;
						item.Value.OffsetX += (corresPoints.Left - item.Value.Left);
						item.Value.OffsetY += (corresPoints.Top - item.Value.Top);

						Release(item.Value.Branch);
						var copiedBranch = corresPoints.Branch.Clone();
						copiedBranch.Previous = item.Value;
						item.Value.Branch = copiedBranch;
					}
					// Unlinks the clone's graph, which is the same Release that the clone's
					// Dispose performs in the first case.
					Release(clone.Root);
				}
			}

			// For a middle or last element the neighbours are joined. If target was the first
			// element of a branch, the owner's Branch now points at target's successor.
			if (target.HasPrevious)
			{
				var prev = target.Previous;
				var next = target.Next;

				if (next != null)
				{
					next.Previous = prev;
				}

				if (prev.Next == target)
				{
					prev.Next = next;
				}
				else
				{
					prev.Branch = next;
				}

				target.Previous = null;
				target.Next = null;
				target.Branch = null;
			}
			else
			{
				// For the first element: it takes over the second element's position through its
				// offsets and adopts that element's Next and Branch, dropping the second element
				// from the chain.
				var next = target.Next;
				target.OffsetX += (next.Left - target.Left);
				target.OffsetY += (next.Top - target.Top);

				target.Next = next.Next;
				target.Branch = next.Branch;
				target.Next.Previous = target;
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as PipePointsValue);
		}

		/// <summary>
		/// Equal when the command letters match and every element, in DataSequence order, matches
		/// under PipePointsElementComparer.
		/// </summary>
		public bool Equals(PipePointsValue other)
		{
			if (other == null)
			{
				return false;
			}

			return this.Commands.Equals(other.Commands) && DataSequence(this.Root).SequenceEqual(DataSequence(other.Root), new PipePointsElementComparer());
		}

		/// <summary>
		/// Walks GetValues from the start on each call, numbering from 100. Unknown ids, including
		/// any below 100, return null.
		/// </summary>
		public IPipePointsElement FindByHandleId(int handleId)
		{
			return GetValues(this.Root).Select((v, i) => new { Id = i + 100, Value = v }).FirstOrDefault(x => x.Id.Equals(handleId))?.Value;
		}

		/// <summary>
		/// Builds one two-point ML path for each element that has a previous element, running from
		/// the previous point to it and keyed by the element's handle id. The first root point that
		/// owns a branch and has a pending move is shifted back by its MovedX/MovedY in the segment
		/// that ends at it and in the segment leading to its Next, but not in the segment into its
		/// branch.
		/// </summary>
		public List<object> GetAdditionalPathCommands()
		{
			var movedPoint = GetRootPoints(Root).FirstOrDefault(x => x.HasBranch && (!x.MovedX.Equals(0) || !x.MovedY.Equals(0)));
			var commands = new List<object>();
			var dataSequence = DataSequence(this.Root).ToList();
			// Ids come from the GetValues walk, so they match FindByHandleId.
			var valuesDic = GetValues(this.Root).Select((v, i) => new { Id = i + 100, Value = v });

			foreach (var item in dataSequence)
			{
				if (item.HasPrevious)
				{
					var handleId = valuesDic.FirstOrDefault(x => x.Value == item)?.Id;
					if (handleId.HasValue)
					{
						var x1 = item.Previous.Left;
						var y1 = item.Previous.Top;
						if (item.Previous == movedPoint && movedPoint.Next == item)
						{
							x1 -= movedPoint.MovedX.ToInt();
							y1 -= movedPoint.MovedY.ToInt();
						}
						var x2 = item.Left;
						var y2 = item.Top;
						if (item == movedPoint)
						{
							x2 -= movedPoint.MovedX.ToInt();
							y2 -= movedPoint.MovedY.ToInt();
						}
						var additionalPath = new Dictionary<string, object>() { { "Id", handleId }, { "Commands", "ML" }, { "X1", x1 }, { "Y1", y1 }, { "X2", x2 }, { "Y2", y2 } };
						commands.Add(additionalPath);
					}
				}
			}
			return commands;
		}

		/// <summary>
		/// Returns 0 when element is not in the graph, because the default KeyValuePair has key 0.
		/// </summary>
		public int GetHandleId(IPipePointsElement element)
		{
            return GetDrawSequenceWithId(this.Root).FirstOrDefault(x => x.Value == element).Key;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Bounds come from the rebuilt path geometry. Center holds half the width and height,
		/// measured from the bounds' corner rather than in absolute coordinates.
		/// </summary>
		public IDictionary<string, object> GetLocation()
		{
			var bounds = this.CalcBounds();
			return new Dictionary<string, object>()
			{
				{"Left", bounds.Left },
				{"Right", bounds.Right },
				{"Top", bounds.Top },
				{"Bottom", bounds.Bottom },
				{"Width", bounds.Width },
				{"Height", bounds.Height },
				{"Center", new Dictionary<string, object>()
					{
						{"X", bounds.Width / 2 },
						{"Y", bounds.Height / 2 }
					}
				}
			};
		}

		/// <summary>
		/// Colours each handle red when it lies in the branch of the element at handleId (the
		/// branch start and everything reached from it through Next and Branch), and blue
		/// otherwise. A handle without a branch turns everything blue.
		/// </summary>
		public IDictionary<int, Color> GetOptionalLineIdAndColors(int handleId)
		{
			var targets = new List<IPipePointsElement>();
			var target = this.FindByHandleId(handleId);
			if (target != null && target.HasBranch)
			{
				CollectBranchElements(target.Branch, targets);
			}
			var result = new Dictionary<int, Color>();
			foreach (var item in GetDrawSequenceWithId(this.Root))
			{
				if (targets.Contains(item.Value))
				{
					result.Add(item.Key, Colors.Red);
				}
				else
				{
					result.Add(item.Key, Colors.Blue);
				}
			}
			return result;
		}

		/// <summary>
		/// Saves the whole graph in the nested Location/Points format under Value. The first line
		/// is the top-level list, and each branch owner's entry carries its branch under Points.
		/// </summary>
		public IDictionary<string, object> GetSaveDictionary()
		{
			return new Dictionary<string, object>()
			{
				{ "Value", GetSavePointsData(this.Root) }
			};
		}

		/// <summary>
		/// Puts a new point between the target and its previous element. Push attaches it as Next
		/// or, when the target starts a branch, as the owner's Branch.
		/// </summary>
		public IPipePointsElement InsertPoint(int handleId, double deltaX, double deltaY)
		{
			var target = this.FindByHandleId(handleId);

			if (target != null)
			{
				var source = new PipePointsElement { CoreX = deltaX.ToInt(), CoreY = deltaY.ToInt() };
				Push(source, new Tuple<IPipePointsElement, IPipePointsElement>(target.Previous, target));
				return source;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Tests whether any drawn segment passes within radius of the point.
		/// </summary>
		public bool IsHit(Point point, double radius = 1)
		{
			var hitResult = HitTest(point, radius, null);
			return hitResult != null ? true : false;
		}

		/// <summary>
		/// Drags the segment around the handle by moving two points by the same delta: the nearest
		/// plain point behind it, and the nearest plain point ahead of it (the handle itself if it
		/// is plain). The two MovePoint calls are separate, so each point's MovedX/MovedY holds the
		/// full delta.
		/// </summary>
		public bool MoveLine(int handleId, double deltaX, double deltaY)
		{
			if (this.CanMoveLine(handleId))
			{
				var target = this.FindByHandleId(handleId);
				if (target != null)
				{
					var retroactive = GetMoveLineEdgePoint(target, true);
					var progressive = GetMoveLineEdgePoint(target, false);

					if (retroactive != null && progressive != null)
					{
						this.MovePoint(this.GetHandleId(retroactive), deltaX, deltaY);
						this.MovePoint(this.GetHandleId(progressive), deltaX, deltaY);
					}
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// deltaX/deltaY are the total displacement since the last Commit, not an increment, and
		/// MovedX/MovedY store them. A branch owner's branch is translated only by the change from
		/// the previous call: drag updates of 5 then 8 shift it by 5 and then by 3. A plain point
		/// instead repositions the interlocked owners on both sides of it along the trunk, keeping
		/// their proportional place, or their distance when normalOperation is false.
		/// </summary>
		public bool MovePoint(int handleId, double deltaX, double deltaY, bool normalOperation = true)
		{
			var target = this.FindByHandleId(handleId);
			if (target != null)
			{
                var newLeft = target.CoreX + deltaX;
                var newTop = target.CoreY + deltaY;

                if (target.HasBranch)
				{
					if (normalOperation)
					{
						Translate(target.Branch, deltaX - target.MovedX, deltaY - target.MovedY);
					}
					else
					{
						UpdateBranchPoints(target, newLeft, newTop, Line.Branch, true);
					}
				}
				else
				{
					UpdateBranchPoints(target, newLeft, newTop, Line.Trunk, normalOperation);
				}
				target.MovedX = deltaX;
				target.MovedY = deltaY;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Lets the Path property detach itself through its CheckAndClone hook, if one is set.
		/// </summary>
		public void PrepareTransform(IPropertyCollection properties)
		{
			var prop = properties.GetProperty("Path");
			prop.CheckAndClone?.Invoke(prop, null);
		}

		/// <summary>
		/// Duplicates the branch owner at handleId and links the copy right after it on the same
		/// line.
		/// </summary>
		public void ReplicateBranch(int handleId)
		{
			var target = this.FindByHandleId(handleId);

			if (target != null && target.HasBranch)
			{
				var source = target.Clone();
                source.Previous = null;
                source.Next = null;
				Push(source, new Tuple<IPipePointsElement, IPipePointsElement>(target, target.Next));
			}
		}

		/// <summary>
		/// Scales the cores (rounded to int), pending moves and offsets of the whole graph by the
		/// given ratios.
		/// </summary>
		public void Scale(double widthRatio, double heightRatio)
		{
			Scale(this.Root, widthRatio, heightRatio);
		}

		/// <summary>
		/// Formats as PipePoints{ Value = { x0, y0, x1, y1 } }, or as an empty string when there
		/// are no points.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = null;
			foreach (var item in Points)
			{
				if (sb == null)
				{
					sb = new StringBuilder("PipePoints{ Value = { " + item);
				}
				else
				{
					sb.Append(", " + item);
				}

			}

			if (sb != null)
			{
				sb.Append(" } }");
				return sb.ToString();
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Shifts the whole graph by adding the delta to every element's offsets; cores only change
		/// at Commit.
		/// </summary>
		public void Translate(double deltaX, double deltaY)
		{
			Translate(this.Root, deltaX, deltaY);
		}
		#endregion

		/// <summary>
		/// Search radius GetNeighborPoints uses when snapping a branch owner onto a segment.
		/// </summary>
		private const double RADIUS = 10;
		private bool _disposed = false;

		/// <summary>
		/// The finalizer only marks the value disposed; the graph is unlinked only through
		/// Dispose().
		/// </summary>
		~PipePointsValue()
		{
			this.Dispose(false);
		}

		/// <summary>
		/// Returns the offset that moves self onto the segment neighbor.Item1→Item2. self is first
		/// clamped into the segment's bounding box, then projected using its fraction along the
		/// segment's longer axis. Example: segment (0,0)→(10,0) and self (5,3): Top is clamped by
		/// -3, ratio 5/10 = 0.5, aligned point (5,0), result (0,-3).
		/// </summary>
		private static Point CalcAlignment(IPipePointsElement self, Tuple<IPipePointsElement, IPipePointsElement> neighbor)
		{
			var neighborAtLast = neighbor.Item1;
			var neighborAtCurrent = neighbor.Item2;
			var diffLeft = 0.0;
			var diffTop = 0.0;

			if (self.Left < Math.Min(neighborAtLast.Left, neighborAtCurrent.Left))
			{
				diffLeft = Math.Min(neighborAtLast.Left, neighborAtCurrent.Left) - self.Left;
			}
			else if (self.Left > Math.Max(neighborAtLast.Left, neighborAtCurrent.Left))
			{
				diffLeft = Math.Max(neighborAtLast.Left, neighborAtCurrent.Left) - self.Left;
			}

			if (self.Top < Math.Min(neighborAtLast.Top, neighborAtCurrent.Top))
			{
				diffTop = Math.Min(neighborAtLast.Top, neighborAtCurrent.Top) - self.Top;
			}
			else if (self.Top > Math.Max(neighborAtLast.Top, neighborAtCurrent.Top))
			{
				diffTop = Math.Max(neighborAtLast.Top, neighborAtCurrent.Top) - self.Top;
			}

			var deltaX = neighborAtCurrent.Left - neighborAtLast.Left;
			var deltaY = neighborAtCurrent.Top - neighborAtLast.Top;
			var diffX = (self.Left + diffLeft) - neighborAtLast.Left;
			var diffY = (self.Top + diffTop) - neighborAtLast.Top;
			var ratio = 0.0;

			// Dividing by the longer axis keeps the fraction well defined for nearly axis-parallel
			// segments. A zero-length segment gives ratio 0, which snaps self to Item1.
			if (Math.Abs(deltaX) > Math.Abs(deltaY))
			{
				ratio = deltaX == 0 ? 0 : diffX / deltaX;
			}
			else
			{
				ratio = deltaY == 0 ? 0 : diffY / deltaY;
			}

			var alignedX = neighborAtLast.Left + (deltaX * ratio);
			var alignedY = neighborAtLast.Top + (deltaY * ratio);

			return new Point(alignedX - self.Left, alignedY - self.Top);
		}

		/// <summary>
		/// Collects self and everything reached through Branch and Next, depth first.
		/// </summary>
		private static void CollectBranchElements(IPipePointsElement self, IList<IPipePointsElement> elements)
		{
			elements.Add(self);
			if (self.HasBranch)
			{
				CollectBranchElements(self.Branch, elements);
			}
			if (self.HasNext)
			{
				CollectBranchElements(self.Next, elements);
			}
		}

		/// <summary>
		/// Bakes every element's current Left/Top into its core and zeroes its pending offsets and
		/// moves, recursing through Next and Branch.
		/// </summary>
		private static void Commit(IPipePointsElement self)
		{
			self.CoreX = self.Left;
			self.CoreY = self.Top;
			self.MovedX = 0.0;
			self.MovedY = 0.0;
			self.OffsetX = 0.0;
			self.OffsetY = 0.0;

			if (self.HasNext)
			{
				Commit(self.Next);
			}

			if (self.HasBranch)
			{
				Commit(self.Branch);
			}
		}

		/// <summary>
		/// A dictionary contributes its values in enumeration order. Any other type becomes null,
		/// which ToPoints treats as no data.
		/// </summary>
		private static void ConvertData(object parameter, IPipePointsElement self)
		{
			IList<object> data = null;

			if (parameter is IDictionary<string, object>)
			{
				data = ((IDictionary<string, object>)parameter).Values.ToList();
			}
			else if (parameter is IList<object>)
			{
				data = (IList<object>)parameter;
			}

			ToPoints(data, self);
		}

		/// <summary>
		/// Pre-order over the whole graph: self, then the rest of its Next line with nested
		/// branches, then its own branch.
		/// </summary>
		private static IEnumerable<IPipePointsElement> DataSequence(IPipePointsElement self)
		{
			yield return self;

			if (self.HasNext)
			{
				foreach (var item in DataSequence(self.Next))
				{
					yield return item;
				}
			}

			if (self.HasBranch)
			{
				foreach (var item in DataSequence(self.Branch))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Searches depth first, Next before Branch, and returns the first element with a non-zero
		/// pending move, or null.
		/// </summary>
		private static IPipePointsElement FindMovedPoint(IPipePointsElement self)
		{
			if (!self.MovedX.Equals(0) || !self.MovedY.Equals(0))
			{
				return self;
			}

			IPipePointsElement result = null;

			if (self.HasNext)
			{
				result = FindMovedPoint(self.Next);
			}

			if (result == null && self.HasBranch)
			{
				result = FindMovedPoint(self.Branch);
			}

			return result;
		}

        /// <summary>
        /// Writes a one-entry list holding the owner's Location and its branch as Points. The
        /// owner's Next line is left out, so only the branch is copied.
        /// </summary>
        private static IList<object> GetCopiedBranchData(IPipePointsElement self)
        {
            var result = new List<object>();

            var location = new Dictionary<string, object>();
            location.Add("Left", self.Left);
            location.Add("Top", self.Top);

            var points = new Dictionary<string, object>();
            points.Add(LOCATION, location);
            points.Add(POINTS, GetSavePointData(self.Branch));

            result.Add(points);
            return result;
        }

        /// <summary>
        /// Retroactive: steps back along trunk links, where the previous element's Next is the
        /// current one, past branch owners, and returns the first plain element; a branch start or
        /// the first element yields null. Forward: returns self if it is plain, otherwise walks
        /// Next to the first plain element, or returns null at the end.
        /// </summary>
        private static IPipePointsElement GetMoveLineEdgePoint(IPipePointsElement self, bool retroactive)
		{
			if (self == null)
			{
				return null;
			}

			if (retroactive)
			{
				if (self.HasPrevious && self.Previous.Next == self)
				{
					var prev = self.Previous;
					if (!prev.HasBranch)
					{
						return prev;
					}
					return GetMoveLineEdgePoint(self.Previous, retroactive);
				}
			}
			else
			{
				if (!self.HasBranch)
				{
					return self;
				}

				if (self.HasNext)
				{
					return GetMoveLineEdgePoint(self.Next, retroactive);
				}
			}

			return null;
		}

		/// <summary>
		/// Walks one run. The root is always yielded and continues into its branch. Later elements
		/// are yielded only if they own no branch, because GetRootPoints lists branch owners as
		/// roots of their own runs, and the walk continues through Next either way.
		/// </summary>
		private static IEnumerable<IPipePointsElement> GetPoints(IPipePointsElement self, IPipePointsElement root)
		{
			if (self == root || !self.HasBranch)
			{
				yield return self;
			}

			IPipePointsElement next = null;

			if (self == root && self.HasBranch)
			{
				next = self.Branch;
			}
			else if (self.HasNext)
			{
				next = self.Next;
			}

			if (next != null)
			{
				var sequence = GetPoints(next, root);
				foreach (var point in sequence)
				{
					yield return point;
				}
			}
		}

		/// <summary>
		/// Yields the first element and every branch owner in pre-order: an owner, then the owners
		/// inside its branch, then those further down its Next line.
		/// </summary>
		private static IEnumerable<IPipePointsElement> GetRootPoints(IPipePointsElement self)
		{
			if (self.Previous == null || self.HasBranch)
			{
				yield return self;
			}

			if (self.HasBranch)
			{
				var sequence = GetRootPoints(self.Branch);

				foreach (var item in sequence)
				{
					yield return item;
				}
			}

			if (self.HasNext)
			{
				var sequence = GetRootPoints(self.Next);

				foreach (var item in sequence)
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Writes self and its Next line as a flat list of Location entries. An element that owns a
		/// branch also gets Points, holding its branch in the same nested format.
		/// </summary>
		private static IList<object> GetSavePointData(IPipePointsElement self)
		{
			var result = new List<object>();

			var location = new Dictionary<string, object>();
			location.Add("Left", self.Left);
			location.Add("Top", self.Top);

			var points = new Dictionary<string, object>();
			points.Add(LOCATION, location);

			if (self.HasBranch)
			{
				var branch = GetSavePointsData(self.Branch);
				points.Add(POINTS, branch[POINTS]);
			}

			result.Add(points);
			if (self.HasNext)
			{
				result.AddRange(GetSavePointData(self.Next));
			}

			return result;
		}

		private static IDictionary<string, object> GetSavePointsData(IPipePointsElement self)
		{
			var points = GetSavePointData(self);
			return new Dictionary<string, object>()
			{
				{ POINTS, points }
			};
		}

		/// <summary>
		/// Unlinks self and joins its previous and next elements; if self started a branch, the
		/// owner's Branch moves on to next. self's own Branch stays attached.
		/// </summary>
		private static void Pop(IPipePointsElement self)
		{
			var prev = self.Previous;
			var next = self.Next;

			if (prev != null)
			{
				if (prev.Next == self)
				{
					prev.Next = next;
				}
				else
				{
					prev.Branch = next;
				}
			}

			if (next != null)
			{
				next.Previous = prev;
			}

			self.Previous = null;
			self.Next = null;
		}

		/// <summary>
		/// Relinks self between prev and next after detaching it from its old place. prev takes
		/// self as Next when it has no Next or its Next is the given next; otherwise self becomes
		/// prev's Branch. Either side may be null, to prepend or append.
		/// </summary>
		private static void Push(IPipePointsElement self, Tuple<IPipePointsElement, IPipePointsElement> neighbor)
		{
			PipePointsValue.Pop(self);

			var prev = neighbor.Item1;
			var next = neighbor.Item2;

			if (prev != null)
			{
				if (!prev.HasNext || prev.Next == next)
				{
					prev.Next = self;
				}
				else
				{
					prev.Branch = self;
				}

				self.Previous = prev;
			}

			if (next != null)
			{
				self.Next = next;
				next.Previous = self;
			}
		}

		/// <summary>
		/// Clears Previous, Next and Branch on self and on every element reached from it, children
		/// first.
		/// </summary>
		private static void Release(IPipePointsElement self)
		{
			if (self.HasNext)
			{
				Release(self.Next);
			}

			if (self.HasBranch)
			{
				Release(self.Branch);
			}

			self.Previous = null;
			self.Next = null;
			self.Branch = null;
		}

		private static void Scale(IPipePointsElement self, double widthRatio, double heightRatio)
		{
			self.CoreX = (self.CoreX * widthRatio).ToInt();
			self.CoreY = (self.CoreY * heightRatio).ToInt();
			self.MovedX = self.MovedX * widthRatio;
			self.MovedY = self.MovedY * heightRatio;
			self.OffsetX = self.OffsetX * widthRatio;
			self.OffsetY = self.OffsetY * heightRatio;

			if (self.HasNext)
			{
				Scale(self.Next, widthRatio, heightRatio);
			}

			if (self.HasBranch)
			{
				Scale(self.Branch, widthRatio, heightRatio);
			}
		}

		/// <summary>
		/// Reads entries of the nested format into a chain: the first entry fills self, and each
		/// later entry becomes a new Next element. Entries that are not dictionaries are skipped,
		/// and a Left or Top that does not parse as an int leaves that core unchanged. An entry
		/// with Points gets a new branch element, built recursively. Returns the last element of
		/// the chain (self for a single entry), or null for null or empty data.
		/// </summary>
		private static IPipePointsElement ToPoints(IList<object> data, IPipePointsElement self)
		{
			var sequence = data?.OfType<IDictionary<string, object>>();

			if (sequence != null)
			{
				IPipePointsElement prev = null;

				foreach (var item in sequence)
				{
					var location = (IDictionary<string, object>)item[LOCATION];
					IPipePointsElement current;

					if (prev == null)
					{
						current = self;
					}
					else
					{
						current = new PipePointsElement();
						current.Previous = prev;
						prev.Next = current;
					}

					int parsedValue;

					if (location.ContainsKey("Left") && int.TryParse(location["Left"].ToString(), out parsedValue))
					{
						current.CoreX = parsedValue;
					}

					if (location.ContainsKey("Top") && int.TryParse(location["Top"].ToString(), out parsedValue))
					{
						current.CoreY = parsedValue;
					}

					if (item.ContainsKey(POINTS))
					{
						var branch = new PipePointsElement();
						branch.Previous = current;
						current.Branch = branch;
						ConvertData(item[POINTS], branch);
					}

					prev = current;
				}

				return (prev);
			}
            return null;
        }

		/// <summary>
		/// Adds the delta to the offsets of self and everything reached through Next and Branch.
		/// </summary>
		private static void Translate(IPipePointsElement self, double deltaX, double deltaY)
		{
			self.OffsetX += deltaX;
			self.OffsetY += deltaY;

			if (self.HasNext)
			{
				Translate(self.Next, deltaX, deltaY);
			}

			if (self.HasBranch)
			{
				Translate(self.Branch, deltaX, deltaY);
			}
		}

		/// <summary>
		/// Moves the interlocks ahead of self, along the given line, toward the new position. For
		/// the trunk it also moves those behind self, since a moved plain point affects both
		/// adjoining runs.
		/// </summary>
		private static void UpdateBranchPoints(IPipePointsElement self, double newLeft, double newTop, Line line, bool keepRatio)
		{
			UpdateBranchPoints(self, newLeft, newTop, line, false, keepRatio);

			if (line == Line.Trunk)
			{
				UpdateBranchPoints(self, newLeft, newTop, line, true, keepRatio);
			}
		}

		/// <summary>
		/// Does nothing unless the walk found at least one interlock and an end point.
		/// </summary>
		private static void UpdateBranchPoints(IPipePointsElement self, double newLeft, double newTop, Line line, bool retroactive, bool keepRatio)
		{
			IPipePointsElement end = null;
			IList<IPipePointsElement> interlocks = new List<IPipePointsElement>();
			var ret = false;

			if (retroactive)
			{
				ret = TryGetPreviousInterlockingPointsInfo(self, ref end, ref interlocks);
			}
			else
			{
				ret = TryGetNextInterlockingPointsInfo(self, line, ref end, ref interlocks);
			}

			if (ret && end != null)
			{
				if (keepRatio)
				{
					PipePointsValue.UpdateBranchPointsKeepRatio(self, end, newLeft, newTop, interlocks);
				}
				else
				{
					PipePointsValue.UpdateBranchPointsKeepDistance(self, end, newLeft, newTop, interlocks);
				}
			}
		}

		/// <summary>
		/// Rotates each interlock about end by the angle PointExtensions.CalculateAngle returns for
		/// the old position, end and new position. On each axis the move is capped at the new
		/// position when the rotated point would lie farther from end than the new position does.
		/// Each interlock's branch is then updated the same way, and its offsets are set to the
		/// resulting delta.
		/// </summary>
		private static void UpdateBranchPointsKeepDistance(IPipePointsElement self, IPipePointsElement end, double newLeft, double newTop, IEnumerable<IPipePointsElement> interlocks)
		{
			var point = new Point(self.Left, self.Top);
			var endPoint = new Point(end.Left, end.Top);
			var newPoint = new Point(newLeft, newTop);
			var angle = PointExtensions.CalculateAngle(point, endPoint, newPoint);

			foreach (var item in interlocks)
			{
				var i = new Point(item.Left, item.Top);
				var translate = new RotateTransform(angle, endPoint.X, endPoint.Y);
				i = translate.Transform(i);
				var resultDeltaX = i.X - item.Left;
				var resultDeltaY = i.Y - item.Top;

				if (Math.Abs(i.X - endPoint.X) > Math.Abs(newPoint.X - endPoint.X))
				{
					resultDeltaX = newLeft - item.Left;
				}

				if (Math.Abs(i.Y - endPoint.Y) > Math.Abs(newPoint.Y - endPoint.Y))
				{
					resultDeltaY = newTop - item.Top;
				}

				var resultLeft = item.Left + resultDeltaX;
				var resultTop = item.Top + resultDeltaY;

				PipePointsValue.UpdateBranchPoints(item, resultLeft, resultTop, Line.Branch, false);
				item.OffsetX = resultDeltaX;
				item.OffsetY = resultDeltaY;
			}
		}

		/// <summary>
		/// Keeps each interlock at the same fraction of the way from the moved point to end.
		/// Example: self (0,0), end (10,0), interlock (5,0), new position (0,4): ratio 5/10 = 0.5,
		/// diff (10,-4), result (5,2). The fraction uses the axis on which the interlock is farther
		/// from self, and is 0 when end and self have the same value on that axis.
		/// </summary>
		private static void UpdateBranchPointsKeepRatio(IPipePointsElement self, IPipePointsElement end, double newLeft, double newTop, IEnumerable<IPipePointsElement> interlocks)
		{
			var deltaX = end.Left - self.Left;
			var deltaY = end.Top - self.Top;
			var diffX = end.Left - newLeft;
			var diffY = end.Top - newTop;

			foreach (var item in interlocks)
			{
				var ratio = 0.0;
				if (Math.Abs(item.Left - self.Left) >= Math.Abs(item.Top - self.Top))
				{
					ratio = deltaX == 0 ? 0 : (item.Left - self.Left) / (double)deltaX;
				}
				else
				{
					ratio = deltaY == 0 ? 0 : (item.Top - self.Top) / (double)deltaY;
				}

				var resultLeft = (diffX * ratio) + newLeft;
				var resultTop = (diffY * ratio) + newTop;

				PipePointsValue.UpdateBranchPoints(item, resultLeft, resultTop, Line.Branch, true);
				// Offsets are set relative to the core, replacing any earlier offset rather than
				// adding to it.
				item.OffsetX = resultLeft - item.CoreX;
				item.OffsetY = resultTop - item.CoreY;
			}
		}

		/// <summary>
		/// Bounds of the geometry rebuilt from Points and Commands.
		/// </summary>
		private Rect CalcBounds()
		{
			var geometry = this.CreatePathGeometry(this.Points, this.Commands);
			return geometry.Bounds;
		}

		/// <summary>
		/// Lists drawn segments as (from, to) pairs along Next and into Branch. An excluded element
		/// is bridged, with the segment running from its previous element to its Next, so hit
		/// testing sees the line without the element being snapped. Recursion stops at the excluded
		/// element itself.
		/// </summary>
		private void CollectDrawingCoupleList(IPipePointsElement self, IPipePointsElement exclude, IList<Tuple<IPipePointsElement, IPipePointsElement>> result = null)
		{
			if (result == null)
			{
				result = new List<Tuple<IPipePointsElement, IPipePointsElement>>();
			}

			if (self == exclude)
			{
				return;
			}

			if (self.HasNext)
			{
				IPipePointsElement nextNext = null;

				if (self.Next != exclude)
				{
					nextNext = self.Next;
				}
				else if (self.Next.HasNext)
				{
					nextNext = self.Next.Next;
				}

				if (nextNext != null)
				{
					result.Add(new Tuple<IPipePointsElement, IPipePointsElement>(self, nextNext));
					CollectDrawingCoupleList(nextNext, exclude, result);
				}
			}

			if (self.HasBranch)
			{
				IPipePointsElement branchNext = null;

				if (self.Branch != exclude)
				{
					branchNext = self.Branch;
				}
				else if (self.Branch.HasNext)
				{
					branchNext = self.Branch.Next;
				}

				if (branchNext != null)
				{
					result.Add(new Tuple<IPipePointsElement, IPipePointsElement>(self, branchNext));
					CollectDrawingCoupleList(branchNext, exclude, result);
				}
			}
		}

		/// <summary>
		/// Script tables are read as a flat list of ints (x0, y0, x1, y1, ...) that forms one
		/// unbranched line. Dictionaries are read from their Points entry in the nested format.
		/// </summary>
		private void Convert(object parameter)
		{
			if (parameter is IScriptTable)
			{
				var table = (IScriptTable)parameter;
				var mappedData = table.Mapping();
				this.ConvertDefault(mappedData.Values.ToArray());
			}
			else if (parameter is IDictionary<string, object>)
			{
				ConvertData((parameter as IDictionary<string, object>)[POINTS], this.Root);
			}
		}

		/// <summary>
		/// Non-int values are dropped before pairing, and the first pair goes into the existing
		/// Root.
		/// </summary>
		private void ConvertDefault(IEnumerable<object> parameter)
		{
			var data = parameter.OfType<int>().ToArray();
			IPipePointsElement prev = null;
			for (int i = 0; i < data.Count(); i += 2)
			{
				if (i == 0)
				{
					this.Root.CoreX = data[0];
					this.Root.CoreY = data[1];
					prev = this.Root;
				}
				else
				{
					var current = new PipePointsElement { CoreX = data[i], CoreY = data[i + 1] };
					current.Previous = prev;
					prev.Next = current;
					prev = current;
				}
			}
		}

		/// <summary>
		/// Replays the command string over the coordinate array: M closes the current figure and
		/// starts a new one at the next pair, and L adds a line to the next pair. A letter with no
		/// pair left is ignored.
		/// </summary>
		private PathGeometry CreatePathGeometry(int[] cmdData, string cmdString)
		{
			PathGeometry pathGeometry = new PathGeometry();
			PathFigure pathFigure = null;
			int index = 0;
			int x = 0;
			int y = 0;
			foreach (var cmd in cmdString)
			{
				if (cmd == 'M')
				{
					if (cmdData.Count() > index + 1)
					{
						if (pathFigure != null)
						{
							pathGeometry.Figures.Add(pathFigure);
						}
						pathFigure = new PathFigure();
						x = cmdData[index];
						y = cmdData[index + 1];
						pathFigure.StartPoint = new Point(x, y);
						index += 2;
					}
				}
				else if (cmd == 'L')
				{
					if (cmdData.Count() > index + 1)
					{
						pathFigure.Segments.Add(new LineSegment { Point = new Point(cmdData[index], cmdData[index + 1]) });
						index += 2;
					}
				}
			}
			if (pathFigure != null)
			{
				pathGeometry.Figures.Add(pathFigure);
			}
			return pathGeometry;
		}

		/// <summary>
		/// Only a disposing call unlinks the graph, and _disposed turns repeated calls into no-ops.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (this._disposed)
			{
				return;
			}

			if (disposing)
			{
				Release(this.Root);
			}

			this._disposed = true;
		}

		/// <summary>
		/// Only branch owners are snapped. The search excludes target, so the segment it lay on is
		/// tested with target bridged out.
		/// </summary>
		private Tuple<IPipePointsElement, IPipePointsElement> GetNeighborPoints(IPipePointsElement target)
		{
			Tuple<IPipePointsElement, IPipePointsElement> result = null;
			if (target.HasBranch)
			{
				result = this.HitTest(new Point(target.Left, target.Top), RADIUS, target);
			}

			return result;
		}

		/// <summary>
		/// Draws each segment with a transparent, 1-wide pen into its own DrawingVisual and hit
		/// tests them with a circle of the given radius. The callback stops at the first hit, and
		/// that visual's segment is returned, or null when nothing is hit.
		/// </summary>
		private Tuple<IPipePointsElement, IPipePointsElement> HitTest(Point pt, double radius, IPipePointsElement exclude)
		{
			var couple = new List<Tuple<IPipePointsElement, IPipePointsElement>>();

			this.CollectDrawingCoupleList(this.Root, exclude, couple);

			var inflatedHitTestArea = new ContainerVisual();
			var visualToTupleMap = new Dictionary<DrawingVisual, Tuple<IPipePointsElement, IPipePointsElement>>();
			var pen = new Pen(Brushes.Transparent, 1);
			foreach (var item in couple)
			{
				var child = new DrawingVisual();
				inflatedHitTestArea.Children.Add(child);
				visualToTupleMap.Add(child, item);
				using (var context = child.RenderOpen())
				{
					context.DrawLine(pen, new Point(item.Item1.Left, item.Item1.Top), new Point(item.Item2.Left, item.Item2.Top));
				}
			}

			DrawingVisual resultVisual = null;
			var callback = new HitTestResultCallback(x => { resultVisual = x.VisualHit as DrawingVisual; return HitTestResultBehavior.Stop; });
			VisualTreeHelper.HitTest(inflatedHitTestArea, null, callback, new GeometryHitTestParameters(new EllipseGeometry(pt, radius, radius)));

			if (resultVisual != null)
			{
				if (visualToTupleMap.ContainsKey(resultVisual))
				{
					return visualToTupleMap[resultVisual];
				}
			}

			return null;
		}
	}
}
