/*
 * Merges two UpdateCommands into a first one and records every call they make on a shared
 * processor. The log shows redo applying each key's new value in merge order, and undo restoring
 * the old values in reverse.
 */
using System.Collections.Generic;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces.Internal;
using Xunit;

namespace Bellero.Tests.Base
{
    /// <summary>
    /// The editor's undo of value updates: merged updates replay after the first one, and undo runs the exact reverse.
    /// </summary>
    public class UndoRedoTests
    {
        /// <summary>
        /// The processor changes nothing and only logs each call, so the log is the exact order of
        /// calls.
        /// </summary>
        private sealed class RecordingProcessor : IUndoProcessor<string, int>
        {
            public List<string> Log { get; } = new List<string>();

            public void Redo(string key, int value) => Log.Add($"redo {key}={value}");

            public void Undo(string key, int value) => Log.Add($"undo {key}={value}");
        }

        [Fact]
        public void MergedUpdatesRedoInOrderAndUndoInReverse()
        {
            var processor = new RecordingProcessor();
            // The key is followed by the old value and then the new value, as the expected log
            // shows: redo writes Left=2 and undo writes Left=1.
            var first = new UpdateCommand<string, int>(processor, "Left", 1, 2);
            Assert.True(first.MergeWith(new UpdateCommand<string, int>(processor, "Top", 3, 4)));
            Assert.True(first.MergeWith(new UpdateCommand<string, int>(processor, "Width", 5, 6)));

            first.Redo();
            first.Undo();

            Assert.Equal(
                new[] { "redo Left=2", "redo Top=4", "redo Width=6", "undo Width=5", "undo Top=3", "undo Left=1" },
                processor.Log);
        }
    }
}
