using System.Drawing;
using System.IO;
using Xunit;

namespace JohtoMap.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void OpeningFillsTheTreeAndReadsEachMapAsWritten()
        {
            string path;
            Form1 form = TestRom.Open(out path);

            Assert.Equal(26, form.treeView.Nodes.Count);
            Assert.Equal("Groupe 1", form.treeView.Nodes[0].Text);
            Assert.Equal(2, form.treeView.Nodes[0].Nodes.Count);
            Assert.Equal(11, form.treeView.Nodes[25].Nodes.Count);
            CustomTreeNode node = (CustomTreeNode)form.treeView.Nodes[0].Nodes[1];
            Assert.Equal("Carte 2", node.Text);
            Assert.Equal(1, node.ItemIndex);

            Map m = ((CustomTreeNode)form.treeView.Nodes[0].Nodes[0]).AssignedMap;
            Assert.Equal(new object[] { 0x25, 1, 2, TestRom.SecondA, 3, 4 }, new object[] { (int)m.secondHeaderBank, (int)m.tileset, (int)m.mapType, m.secondHeaderLocation, (int)m.area, (int)m.music });
            Assert.Equal(new object[] { 1, 3, 4, TestRom.BlocksA, TestRom.ScriptA, TestRom.EventsA }, new object[] { (int)m.border, (int)m.height, (int)m.width, m.tileDataLocation, m.scriptLocation, m.eventLocation });
            Assert.Equal(new byte[] { 9, 10 }, new byte[] { m.connectionUp.yOffset, m.connectionUp.xOffset });
            Assert.Equal(new byte[] { 11, 12 }, m.connectionUp.memoryCurrentPointer);
            Assert.Equal(new byte[2], m.connectionDown.tileDataPointer);
            Assert.Equal(6, m.tileData[1, 1]);
            Assert.Equal(new byte[] { 5, 6, 1, 1, 2 }, new[] { m.warps[0].y, m.warps[0].x, m.warps[0].destPoint, m.warps[0].destBank, m.warps[0].destMap });
            Assert.Empty(m.triggers);
            Assert.Equal(new byte[] { 2, 5, 6 }, new[] { m.people[0].picture, m.people[0].y, m.people[0].x });
        }

        [Fact]
        public void SpritesAreDrawnInTheirColoursAndSizes()
        {
            SpriteLoader loader = new SpriteLoader();
            loader.loadOnce(new GBHL.GBFile(TestRom.Build()));

            // Picture 2 in palette 1: colour 2 of palette 1 is red 6, green 25, blue 5.
            Bitmap small = loader.getSprite(2, 0, 1, true, 0);
            Assert.Equal(new Size(16, 16), small.Size);
            Assert.Equal(Color.FromArgb(48, 200, 40).ToArgb(), small.GetPixel(15, 15).ToArgb());

            // Movement 0x15: 32x32, the second frame (colour 2 - 1 = 1 for picture 3) below.
            Bitmap big = loader.getSprite(3, 0, 0, true, 0x15);
            Assert.Equal(new Size(32, 32), big.Size);
            Assert.Equal(Color.FromArgb(24, 224, 40).ToArgb(), big.GetPixel(31, 0).ToArgb());
            Assert.Equal(Color.FromArgb(8, 240, 40).ToArgb(), big.GetPixel(0, 31).ToArgb());

            // Picture 13 is in no set of group 1: sprite 0 (colour 1) is drawn instead.
            Assert.Equal(Color.FromArgb(8, 240, 40).ToArgb(), loader.getSprite(13, 0, 0, true, 0).GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void SelectingAMapDrawsItsBlocksAndPeople()
        {
            Form1 form = TestRom.OpenMap(0, 0);
            Bitmap image = (Bitmap)form.mapPictureBox.Image;

            Assert.Equal(new Size(4 * 32, 3 * 32), image.Size);
            // The person (picture 2, colour 2 of palette 0) at ((6 - 4) * 16, (5 - 4) * 16).
            Assert.Equal(Color.FromArgb(16, 232, 40).ToArgb(), image.GetPixel(2 * 16 + 8, 16 + 8).ToArgb());

            form.spriteSetsCheckBox.Checked = false;
            Assert.NotSame(image, form.mapPictureBox.Image);
        }

        [Fact]
        public void EnregistrerWritesTheBufferToTheFile()
        {
            string path;
            Form1 form = TestRom.Open(out path);
            form.gb.Buffer[0x100] = 0x42;

            form.enregistrerMenuItem.PerformClick();

            Assert.Equal(0x42, File.ReadAllBytes(path)[0x100]);
        }
    }
}
