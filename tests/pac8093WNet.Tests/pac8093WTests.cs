/*
 * Drives the static pac8093W calls in the same order as the app pages, checking return codes and
 * the values written through ref. A return of zero means success and anything else means failure.
 * xUnit builds a new instance for each test, so the constructor initializes slot 0 before every
 * test. Each test then sets values on channels 0 to 2 of that slot and reads them back. Failure
 * cases use slot 3, slot -1 or a channel outside 0 to 2, and check that ref outputs keep their
 * earlier values.
 */
using System;
using System.Globalization;
using pac8093WNet;
using Xunit;

namespace pac8093WNet.Tests
{
    /// <summary>
    /// Calls the wrapper in the order the two MainPages do, over the driver stand-in built from
    /// stubs/. With I8093W_STUB_SLOTS unset, slot 0 holds a card and slot 3 is empty.
    /// </summary>
    public class pac8093WTests
    {
        private const int slot = 0;
        private const int emptySlot = 3;

        public pac8093WTests()
        {
            Assert.Equal(0, pac8093W.Init(slot));
        }

        [Fact]
        public void Start_ShowsLibraryVersionAndDate()
        {
            // The version is formatted as uppercase hex padded to four digits, and the pattern
            // needs exactly four, so a value above 0xFFFF would print more digits and fail.
            Assert.Matches("^[0-9A-F]{4}$", $"{pac8093W.LibVersion():X4}");

            string date = pac8093W.LibDate();
            // Trailing NUL characters are trimmed before parsing. AllowInnerWhite lets a
            // single-digit day padded with an extra space still match "MMM d yyyy". The raw string
            // is the failure message.
            Assert.True(DateTime.TryParseExact(date.TrimEnd('\0'), "MMM d yyyy", CultureInfo.InvariantCulture,
                DateTimeStyles.AllowInnerWhite, out _), date);
        }

        [Fact]
        public void PickSlot_InitReadsFirmwareAndXor_EmptySlotFails()
        {
            // The XOR bits are set before Init is called again, so the reads below show that Init
            // leaves them in place: channel 1 reads 1 and channel 2 reads 0.
            Assert.Equal(0, pac8093W.SetXor(slot, 1, 1));
            Assert.Equal(0, pac8093W.SetXor(slot, 2, 0));

            Assert.Equal(0, pac8093W.Init(slot));
            Assert.Matches("^[0-9A-F]{4}$", $"{pac8093W.FirmwareVersion(slot):X4}");
            // Starts at -1 so a call that never writes the output cannot pass the compare with 1.
            int state = -1;
            Assert.Equal(0, pac8093W.ReadXor(slot, 1, ref state));
            Assert.Equal(1, state);
            Assert.Equal(0, pac8093W.ReadXor(slot, 2, ref state));
            Assert.Equal(0, state);

            // Slot 3 holds no card, so Init and any channel read on it must return nonzero.
            Assert.NotEqual(0, pac8093W.Init(emptySlot));
            Assert.NotEqual(0, pac8093W.ReadXor(emptySlot, 0, ref state));
        }

        [Fact]
        public void I8093W_SetThenResetAndRead()
        {
            for (short channel = 0; channel < 3; channel++)
            {
                Assert.Equal(0, pac8093W.SetChannelMode(slot, channel, 2));
                // ResetEncoder's result is not checked here.
                pac8093W.ResetEncoder(slot, channel);
                Assert.Equal(0, pac8093W.ClearLatchedIndex(slot, channel));
                Assert.Equal(0, pac8093W.SetPreset(slot, channel, 1000 + channel));
                Assert.Equal(0, pac8093W.SetXor(slot, channel, 1));
                Assert.Equal(0, pac8093W.SetIndexLatchStatus(slot, channel, 1));
            }
            // This second reset comes after the presets are set. The reads below then expect each
            // counter to equal its preset, for example 1001 on channel 1.
            for (short channel = 0; channel < 3; channel++)
            {
                pac8093W.ResetEncoder(slot, channel);
            }

            for (short i = 0; i < 3; i++)
            {
                // Every output starts at -1 so any value left unwritten shows up as a mismatch.
                int encoder = -1, index = -1, state = -1, latchval = -1, mode = -1, xor = -1, preset = -1;
                int a = -1, b = -1, c = -1;
                float freq = -1;
                Assert.Equal(0, pac8093W.ReadEncoder(slot, i, ref encoder));
                Assert.Equal(1000 + i, encoder);
                Assert.Equal(0, pac8093W.ReadFreq(slot, i, ref freq));
                Assert.Equal(0f, freq);
                pac8093W.ReadIndex(slot, i, ref index);
                Assert.Equal(0, index);
                Assert.Equal(0, pac8093W.GetIndexLatchStatus(slot, i, ref state, ref latchval));
                // State 0 follows ClearLatchedIndex in the first loop. Latchval 1 is the value
                // given to SetIndexLatchStatus.
                Assert.Equal((0, 1), (state, latchval));
                Assert.Equal(0, pac8093W.ReadLineStatus(slot, i, ref a, ref b, ref c));
                Assert.Equal((0, 0, 0), (a, b, c));

                Assert.Equal(0, pac8093W.ReadChannelMode(slot, i, ref mode));
                Assert.Equal(2, mode);
                Assert.Equal(0, pac8093W.ReadXor(slot, i, ref xor));
                Assert.Equal(1, xor);
                Assert.Equal(0, pac8093W.GetPreset(slot, i, ref preset));
                Assert.Equal(1000 + i, preset);
            }
        }

        [Fact]
        public void ClearIndex_ClearsLatchedFlagAndPosition()
        {
            int latched = -1, enabled = -1, position = -1;
            // Clears each channel's latch and then expects both the latched flag and the latched
            // position to read 0.
            for (int ch = 0; ch < 3; ch++)
            {
                Assert.Equal(0, pac8093W.ClearLatchedIndex(slot, ch));
                Assert.Equal(0, pac8093W.GetIndexLatchStatus(slot, ch, ref latched, ref enabled));
                Assert.Equal(0, latched);
                Assert.Equal(0, pac8093W.ReadIndexLatchedPosition(slot, ch, ref position));
                Assert.Equal(0, position);
            }
        }

        [Fact]
        public void I9093_SetFilterLatchModeAndEdge()
        {
            int ch = 2;
            int filter = -1;
            // 0xFF cannot equal the expected 1, so a byte the call never writes fails the test.
            byte mode = 0xFF, edge = 0xFF;
            Assert.Equal(0, pac8093W.SetLowPassFilter(slot, ch, 5));
            Assert.Equal(0, pac8093W.SetExTrigMode(slot, ch, 1));
            Assert.Equal(0, pac8093W.GetLowPassFilter(slot, ch, ref filter));
            Assert.Equal(5, filter);
            Assert.Equal(0, pac8093W.GetExTrigMode(slot, ch, ref mode));
            Assert.Equal(1, mode);
            int latchPos = -1;
            Assert.Equal(0, pac8093W.ReadExTrigLatchedPosition(slot, ch, ref latchPos));
            Assert.Equal(0, latchPos);

            Assert.Equal(0, pac8093W.SetExSignal(slot, 1));
            Assert.Equal(0, pac8093W.GetExSignal(slot, ref edge));
            Assert.Equal(1, edge);
        }

        [Fact]
        public void I9093_TriggerSetMakesNextPosition_ClearNextPositionZeroesIt()
        {
            int ch = 1;
            byte enabled = 0xFF, steps = 0xFF;
            uint first = 0, distance = 0;
            int dir = -1, next = -1;
            Assert.Equal(0, pac8093W.ConfigTriggerOut(slot, ch, 1));
            Assert.Equal(0, pac8093W.SetFirstTrigPosition(slot, ch, 5000));
            Assert.Equal(0, pac8093W.SetTrigDistance(slot, ch, 1, 250));
            Assert.Equal(0, pac8093W.SetPreTriggerSteps(slot, ch, 3));

            Assert.Equal(0, pac8093W.GetTriggerOutConfig(slot, ch, ref enabled));
            Assert.Equal(1, enabled);
            Assert.Equal(0, pac8093W.GetFirstTrigPosition(slot, ch, ref first));
            Assert.Equal(5000u, first);
            Assert.Equal(0, pac8093W.GetTrigDistance(slot, ch, ref dir, ref distance));
            Assert.Equal((1, 250u), (dir, distance));
            Assert.Equal(0, pac8093W.GetPreTriggerSteps(slot, ch, ref steps));
            Assert.Equal(3, steps);
            Assert.Equal(0, pac8093W.ReadNextPosition(slot, ch, ref next));
            // With nothing moved, the next trigger position is the first trigger position set
            // above, 5000. ClearNextPosition then brings it to 0.
            Assert.Equal(5000, next);

            Assert.Equal(0, pac8093W.ClearNextPosition(slot, ch));
            Assert.Equal(0, pac8093W.ReadNextPosition(slot, ch, ref next));
            Assert.Equal(0, next);
        }

        [Fact]
        public void BadChannelOrUnpickedSlot_FailsAndLeavesOutputs()
        {
            // Channel 3 and channel -1 fall outside 0 to 2, so every call here must fail without
            // writing the sentinel 77.
            int value = 77;
            Assert.NotEqual(0, pac8093W.SetPreset(slot, 3, 5));
            Assert.NotEqual(0, pac8093W.ReadEncoder(slot, 3, ref value));
            Assert.NotEqual(0, pac8093W.ReadNextPosition(slot, -1, ref value));
            Assert.Equal(77, value);

            // The i9093 page keeps slot -1 until a slot is picked.
            byte edge = 9;
            // Slot -1 must fail for Init and for the module-wide edge calls. The edge byte keeps
            // 9.
            Assert.NotEqual(0, pac8093W.Init(-1));
            Assert.NotEqual(0, pac8093W.SetExSignal(-1, 1));
            Assert.NotEqual(0, pac8093W.GetExSignal(-1, ref edge));
            Assert.Equal(9, edge);
        }
    }
}
