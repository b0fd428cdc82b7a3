using System.Windows.Forms;
using Xunit;

namespace JohtoMap.Tests
{
    /// <summary>
    /// Header, blocks, size, connections and events through the side panel, each read back where
    /// the game reads it.
    /// </summary>
    public class MapEditingTests
    {
        [Fact]
        public void HeaderBoxesAreWrittenWhenLeft()
        {
            Form1 form = TestRom.OpenMap(0, 0);

            TestRom.Leave(form.tilesetBox, "05");
            TestRom.Leave(form.borderBox, "2A");

            Assert.Equal(5, form.gb.Buffer[TestRom.HeaderA + 1]);
            Assert.Equal(0x2A, form.gb.Buffer[TestRom.SecondA]);
        }

        [Fact]
        public void ClickingACellPutsTheBlockThere()
        {
            Form1 form = TestRom.OpenMap(0, 0);

            TestRom.Leave(form.blockBox, "07");
            TestRom.Raise(form.mapPictureBox, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 32 + 5, 64 + 5, 0));

            Assert.Equal(7, form.gb.Buffer[TestRom.BlocksA + 2 * 4 + 1]);
        }

        [Fact]
        public void GrowingMovesTheBlocksAndShrinkingDoesNot()
        {
            Form1 form = TestRom.OpenMap(0, 0);

            form.widthBox.Value = 5;
            Assert.Equal(new byte[] { 5, 0x25, TestRom.Pointer(TestRom.Free)[0], TestRom.Pointer(TestRom.Free)[1] },
                new[] { form.gb.Buffer[TestRom.SecondA + 2], form.gb.Buffer[TestRom.SecondA + 3], form.gb.Buffer[TestRom.SecondA + 4], form.gb.Buffer[TestRom.SecondA + 5] });
            // Block (1, 1) keeps its place in rows of 5; the new column is 0.
            Assert.Equal(new byte[] { 6, 0 }, new[] { form.gb.Buffer[TestRom.Free + 5 + 1], form.gb.Buffer[TestRom.Free + 4] });

            form.heightBox.Value = 2;
            Assert.Equal(TestRom.Free, form.map.tileDataLocation);
            Assert.Equal(2, form.gb.Buffer[TestRom.SecondA + 1]);
        }

        [Fact]
        public void AddingAConnectionMovesTheSecondHeaderAndPatchesThePrimaryOne()
        {
            Form1 form = TestRom.OpenMap(0, 0);

            TestRom.Leave(form.connectionBox, "0C");

            byte[] pointer = TestRom.Pointer(TestRom.Free);
            Assert.Equal(new byte[] { 0x25, pointer[0], pointer[1] }, new[] { form.gb.Buffer[TestRom.HeaderA], form.gb.Buffer[TestRom.HeaderA + 3], form.gb.Buffer[TestRom.HeaderA + 4] });
            // Connection type, then the up block as it was and a zero down block.
            Assert.Equal(0xC, form.gb.Buffer[TestRom.Free + 11]);
            Assert.Equal(new byte[] { 1, 12, 0 }, new[] { form.gb.Buffer[TestRom.Free + 12], form.gb.Buffer[TestRom.Free + 23], form.gb.Buffer[TestRom.Free + 24] });
        }

        [Fact]
        public void GrowingEventsMovesThemAndAPersonCanBeEdited()
        {
            Form1 form = TestRom.OpenMap(0, 0);

            form.peopleBox.Value = 2;
            byte[] pointer = TestRom.Pointer(TestRom.Free);
            Assert.Equal(new[] { pointer[0], pointer[1] }, new[] { form.gb.Buffer[TestRom.SecondA + 9], form.gb.Buffer[TestRom.SecondA + 10] });
            // Filler, 1 warp, no triggers, no signs, then 2 people: the new one is sprite 1 at (4, 4).
            int people = TestRom.Free + 2 + 1 + 5 + 1 + 1;
            Assert.Equal(new byte[] { 2, 2, 1, 4, 4 }, new[] { form.gb.Buffer[people], form.gb.Buffer[people + 1], form.gb.Buffer[people + 14], form.gb.Buffer[people + 15], form.gb.Buffer[people + 16] });

            form.personBox.Value = 1;
            TestRom.Leave(form.xBox, "07");
            Assert.Equal(7, form.gb.Buffer[people + 16]);
        }
    }
}
