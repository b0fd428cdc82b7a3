using System.Drawing;
using System.IO;
using System.Threading;
using Xunit;

namespace JohtoMap.Tests
{
    /// <summary>
    /// Tileset palettes, wild Pokémon, sprite sets and the script editor through the main window.
    /// </summary>
    public class TilesetWildScriptTests
    {
        [Theory]
        [InlineData(0, TilesetLoader.sharedWaterPaletteLocation + 2)]
        [InlineData(1, TilesetLoader.sharedPaletteLocation + 3 * 8 + 2)]
        public void ColourOfPaletteThreeLandsWhereTheTilesetKeepsIt(int number, int address)
        {
            Form1 form = TestRom.OpenMap(0, number);

            form.setPaletteColor(3, 1, Color.FromArgb(3 * 8, 4 * 8, 5 * 8));
            form.setPaletteColor(5, 0, Color.FromArgb(8, 8, 8));

            Assert.Equal(Form1.getColorValues(3, 4, 5), new[] { form.gb.Buffer[address], form.gb.Buffer[address + 1] });
            Assert.Equal(Form1.getColorValues(1, 1, 1), new[] { form.gb.Buffer[TilesetLoader.sharedPaletteLocation + 40], form.gb.Buffer[TilesetLoader.sharedPaletteLocation + 41] });
        }

        [Fact]
        public void WildEntryIsWrittenAndAMapWithoutGrassListsNone()
        {
            Form1 form = TestRom.OpenMap(0, 0);
            Assert.Equal(21, form.wildListBox.Items.Count);

            form.wildListBox.SelectedIndex = 8;
            Assert.Equal("0A", form.levelBox.Text);
            TestRom.Leave(form.levelBox, "1E");
            TestRom.Leave(form.speciesBox, "99");
            Assert.Equal(new byte[] { 0x1E, 0x99 }, new[] { form.gb.Buffer[TestRom.Grass1 + 5 + 16], form.gb.Buffer[TestRom.Grass1 + 5 + 17] });

            form.treeView.SelectedNode = form.treeView.Nodes[0].Nodes[1];
            Assert.Empty(form.wildListBox.Items);
        }

        [Fact]
        public void SpriteSetSlotOfTheSelectedGroupIsWritten()
        {
            Form1 form = TestRom.OpenMap(1, 0);

            form.slotBox.Value = 2;
            Assert.Equal("03", form.spriteIdBox.Text);
            TestRom.Leave(form.spriteIdBox, "2B");

            Assert.Equal(0x2B, form.gb.Buffer[TestRom.SpriteSets + 12 + 2]);
        }

        [Fact]
        public void ScriptEditorStartsWithTheRomAndTheScriptOffset()
        {
            Form1 form = TestRom.OpenMap(0, 0);
            string output = Path.GetTempFileName(), editor = output + ".sh";
            File.Delete(output);
            File.WriteAllText(editor, "#!/bin/sh\necho \"$1|$2\" > " + output + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + editor).WaitForExit();
            Properties.Settings.Default.ScriptEditor = editor;

            form.ouvrirScriptMenuItem.PerformClick();

            for (int i = 0; i < 100 && !File.Exists(output); i++)
                Thread.Sleep(50);
            Thread.Sleep(100);
            Assert.Equal(form.romPath + "|94600", File.ReadAllText(output).Trim());
        }
    }
}
