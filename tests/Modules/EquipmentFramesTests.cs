/*
 * Drives FramesViewModel with hand-made property doubles. Frames is a list property holding one
 * Frame, and Frame is a dictionary whose keys are the field names read through GetValue.
 * LoadCommand turns these into editable rows in dialog.Frames, and OkCommand checks them.
 * RequestCloseDialog is counted on each close request. While a row has errors, the result on
 * DialogContext carries no frames.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.Modules.SystemArchitecture.ViewModels;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.SystemArchitecture;
    using Xunit;

    /// <summary>
    /// The frames dialog of a Modbus equipment: a frame whose range goes past the address space is refused when the
    /// user presses OK (the dialog stays open), and once the range fits the frames are handed back.
    /// </summary>
    public class EquipmentFramesTests
    {
        [Fact]
        public void AFrameRangePastTheAddressSpaceIsRefusedAndAFittingOneIsHandedBack()
        {
            // The start address and function codes are strings, and the range and boundaries are
            // integers, because the saved frame is compared against these same typed values.
            var frames = new Frames(new Frame
            {
                ["StartAddress"] = "400010",
                ["Range"] = 10,
                ["ReadFunctionCode"] = "03",
                ["ReadBoundary"] = 125,
                ["WriteFunctionCode"] = "10",
                ["WriteBoundary"] = 100
            });
            var dialog = new FramesViewModel(frames, new Equipment { UniqueId = Guid.NewGuid() });
            var closed = 0;
            dialog.RequestCloseDialog += (s, e) => closed++;
            dialog.LoadCommand.Execute(null);
            var frame = Assert.Single(dialog.Frames);

            // One past RangeMax, the limit the view model itself publishes, so the case sits just
            // over the boundary.
            frame.Range = FramesViewModel.RangeMax + 1;
            dialog.OkCommand.Execute(null);

            Assert.True(frame.HasErrors);
            Assert.Equal(0, closed);
            Assert.Null(((FramesDialogResult)dialog.DialogContext).Frames);

            // A range of 100 from start address 400010 must fit. The second OK closes the dialog
            // once and hands back the row with the loaded address and codes unchanged.
            frame.Range = 100;
            dialog.OkCommand.Execute(null);

            Assert.Equal(1, closed);
            var saved = Assert.Single(((FramesDialogResult)dialog.DialogContext).Frames);
            Assert.Equal(new object[] { "400010", 100, "03", "10" }, new object[] { saved.StartAddress, saved.Range, saved.ReadFunctionCode, saved.WriteFunctionCode });
        }

        /// <summary>One frame of the equipment's frames list as the property system hands it.</summary>
        private sealed class Frame : Dictionary<string, object>, IStructProperty
        {
            public string Name => "Frame";

            public string Type => "Struct";

            /// <summary>
            /// Named as element 0 of the Frames list, which matches the list's ListStartIndex of 0.
            /// </summary>
            public string FullName => "Frames.0";

            public IProperty Parent => null;

            public PropertyObject ParentPropertyObject => null;

            /// <summary>
            /// An absent key gives null instead of throwing, because the lookup goes through
            /// TryGetValue.
            /// </summary>
            public object GetValue(string name) => TryGetValue(name, out var value) ? value : null;
        }

        private sealed class Frames : IListProperty
        {
            private readonly List<IProperty> _frames;

            /// <summary>
            /// Copies the given frames into a list typed as IProperty, and Count and both
            /// enumerators read that list.
            /// </summary>
            public Frames(params Frame[] frames) => _frames = frames.Cast<IProperty>().ToList();

            public string Name => "Frames";

            public string Type => "List";

            public string FullName => Name;

            public IProperty Parent => null;

            public PropertyObject ParentPropertyObject => null;

            public int Count => _frames.Count;

            public int ListStartIndex => 0;

            public IEnumerator<IProperty> GetEnumerator() => _frames.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
