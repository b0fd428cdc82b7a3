/*
 * Runs the map editor window. Opening a ROM reads the whole file into a GBHL.GBFile buffer and
 * loads every map into a tree of groups and maps. Selecting a map fills the side panel, the wild
 * list, the map drawing and the palette swatches. Each edit handler copies a box's value into the
 * selected Map, a wild entry, a palette colour or a sprite set, hands it to MapSaver or
 * SpriteLoader to write into the buffer, and redraws what changed. The loaded objects and the
 * selected map, group and number are shared by every handler. Enregistrer writes the buffer back
 * over the opened file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace JohtoMap
{
    /// <summary>
    /// The main window: the map tree, the selected map with its people, and the side panel. Every
    /// edit goes into the ROM buffer at once; Fichier > Enregistrer writes the buffer to the file.
    /// </summary>
    public partial class Form1 : Form
    {
        internal GBHL.GBFile gb;
        internal string romPath;
        private MapSaver mapSaver;
        private SpriteLoader spriteLoader;
        private WildPokemonLoader wildPokemonLoader;
        private TilesetLoader tilesetLoader;
        internal Map map;
        /// <summary>
        /// Index of the selected map's group in the tree, counted from 0; it picks the row of
        /// spriteLoader.spriteSets, and plus 1 it is the wild bank that fillWild matches.
        /// </summary>
        private int group;
        /// <summary>
        /// Index of the selected map inside its group, counted from 0; plus 1 it is the wild map
        /// number that fillWild matches.
        /// </summary>
        private int number;
        /// <summary>
        /// The selected map's grass entries: morning, day and night, 7 each.
        /// </summary>
        private List<WildPokemonLoader.Pokemon> wildPokemon = new List<WildPokemonLoader.Pokemon>();
        /// <summary>
        /// Set while the boxes are filled from a map, so that filling them edits nothing.
        /// </summary>
        private bool loading;

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A colour as the ROM stores it: 2 bytes, little-endian, 5 bits a channel, red lowest.
        /// </summary>
        public static byte[] getColorValues(int r, int g, int b)
        {
            // Red sits in bits 0-4, green in 5-9 and blue in 10-14, so each channel must be 0-31
            // or it spills into the next one. Pure green (0, 31, 0) gives c = 31 << 5 = 0x3E0 and
            // the bytes { 0xE0, 0x03 }, low byte first.
            int c = r + (g << 5) + (b << 10);
            return new byte[] { (byte)c, (byte)(c >> 8) };
        }

        public void openRom(string path)
        {
            romPath = path;
            // The whole file is held in memory, and every later edit changes only this buffer
            // until Enregistrer writes it out.
            gb = new GBHL.GBFile(File.ReadAllBytes(path));
            mapSaver = new MapSaver(gb);
            spriteLoader = new SpriteLoader();
            spriteLoader.loadOnce(gb);
            MapLoader mapLoader = new MapLoader(gb);
            mapLoader.loadMaps();
            wildPokemonLoader = new WildPokemonLoader(gb);

            // Cleared so that the handlers, which test map for null, ignore events until a map
            // node is picked from the new tree.
            map = null;
            treeView.Nodes.Clear();
            for (int i = 0; i < mapLoader.maps.Length; i++)
            {
                // Groups and maps are labelled from 1, while each map node stores its 0-based
                // index j in ItemIndex for treeView_AfterSelect.
                TreeNode groupNode = treeView.Nodes.Add("Groupe " + (i + 1));
                for (int j = 0; j < mapLoader.maps[i].Length; j++)
                {
                    CustomTreeNode node = new CustomTreeNode("Carte " + (j + 1));
                    node.AssignedMap = mapLoader.maps[i][j];
                    node.ItemIndex = j;
                    groupNode.Nodes.Add(node);
                }
            }
            Text = "JohtoMap - " + Path.GetFileName(path);
        }

        private void ouvrirMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "ROM Game Boy Color (*.gbc)|*.gbc|Tous les fichiers (*.*)|*.*";
                if (dialog.ShowDialog() == DialogResult.OK)
                    openRom(dialog.FileName);
            }
        }
        private void enregistrerMenuItem_Click(object sender, EventArgs e)
        {
            // Without a loaded ROM there is no buffer or path to write; otherwise the file at
            // romPath is replaced by the whole buffer.
            if (gb != null)
                File.WriteAllBytes(romPath, gb.Buffer);
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            CustomTreeNode node = e.Node as CustomTreeNode;
            // Group nodes are plain TreeNodes, so the cast yields null for them and only map nodes
            // change the selection.
            if (node == null)
                return;

            map = node.AssignedMap;
            // group and number must be set before fillBoxes and fillWild, which index sprite sets
            // and wild sets with them, and the tileset loader must exist before drawPalette reads
            // its colours.
            group = node.Parent.Index;
            number = node.ItemIndex;
            tilesetLoader = new TilesetLoader(gb, map.tileset);
            fillBoxes();
            fillWild();
            drawMap();
            drawPalette();
        }
        private void spriteSetsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            drawMap();
        }

        /// <summary>
        /// Adds a labelled box to the side panel.
        /// </summary>
        private void addBox(string label, Control box)
        {
            // A 110-pixel label plus a 100-pixel box leaves no room for a second pair in the
            // 260-pixel panel, so each pair flows onto its own row.
            sidePanel.Controls.Add(new Label { Text = label, Width = 110, TextAlign = ContentAlignment.MiddleLeft });
            box.Width = 100;
            sidePanel.Controls.Add(box);
        }
        private HexTextBox addHexBox(string label, EventHandler left)
        {
            HexTextBox box = new HexTextBox();
            box.BitLength = HexTextBox.BitLengths.Byte;
            // The block box gets no handler: its value is read only when the map is clicked.
            if (left != null)
                box.LostFocus += left;
            addBox(label, box);
            return box;
        }
        private NumericUpDown addNumberBox(string label, int minimum, int maximum, EventHandler changed)
        {
            NumericUpDown box = new NumericUpDown();
            box.Minimum = minimum;
            box.Maximum = maximum;
            box.ValueChanged += changed;
            addBox(label, box);
            return box;
        }

        private void fillBoxes()
        {
            // Setting the number boxes' Value below fires their ValueChanged handlers, which
            // return while this flag is set, so filling the boxes rewrites nothing in the ROM.
            loading = true;
            tilesetBox.Value = map.tileset;
            typeBox.Value = map.mapType;
            areaBox.Value = map.area;
            musicBox.Value = map.music;
            borderBox.Value = map.border;
            widthBox.Value = map.width;
            heightBox.Value = map.height;
            connectionBox.Value = map.connectionType;
            peopleBox.Value = map.people.Length;
            warpsBox.Value = map.warps.Length;
            signsBox.Value = map.signs.Length;
            triggersBox.Value = map.triggers.Length;
            // Reset to 0 before the maximum shrinks so the value stays in range; with no people
            // the maximum is 0 and fillPerson shows nothing.
            personBox.Value = 0;
            personBox.Maximum = Math.Max(0, map.people.Length - 1);
            fillPerson();
            // Shows the selected group's sprite-set entry for the slot currently chosen in
            // slotBox.
            spriteIdBox.Value = spriteLoader.spriteSets[group, (int)slotBox.Value];
            loading = false;
        }
        private void fillPerson()
        {
            // With no people, the person boxes keep whatever they showed before.
            if (map.people.Length == 0)
                return;
            MapLoader.Person p = map.people[(int)personBox.Value];
            spriteBox.Value = p.picture;
            xBox.Value = p.x;
            yBox.Value = p.y;
            movementBox.Value = p.movement1;
            paletteBox.Value = p.palettetype;
        }

        private void headerBox_LostFocus(object sender, EventArgs e)
        {
            if (map == null)
                return;
            // All five header boxes are copied back together, whichever one lost focus, and then
            // the header is saved. The tileset loader is rebuilt because the tileset byte may have
            // changed the palettes to show.
            map.tileset = (byte)tilesetBox.Value;
            map.mapType = (byte)typeBox.Value;
            map.area = (byte)areaBox.Value;
            map.music = (byte)musicBox.Value;
            map.border = (byte)borderBox.Value;
            mapSaver.saveMapHeader(map);
            tilesetLoader = new TilesetLoader(gb, map.tileset);
            drawPalette();
        }
        private void mapPictureBox_MouseClick(object sender, MouseEventArgs e)
        {
            // Each block is a 32-pixel cell, so a click at (70, 40) hits block (2, 1). Clicks past
            // the width or height, and clicks with other buttons, do nothing.
            if (map == null || e.Button != MouseButtons.Left || e.X / 32 >= map.width || e.Y / 32 >= map.height)
                return;
            // The map takes no focus, so the box keeps it: setting its text formats what was typed.
            blockBox.Text = blockBox.Text;
            // tileData is indexed [x, y], matching the grid of cells that drawMap draws.
            map.tileData[e.X / 32, e.Y / 32] = (byte)blockBox.Value;
            mapSaver.saveTileData(map);
            drawMap();
        }
        private void sizeBox_ValueChanged(object sender, EventArgs e)
        {
            if (loading || map == null)
                return;
            // The old size is kept because the new one is already in map when repointLevelData
            // runs; map is passed by ref, so the call can replace it.
            int oldWidth = map.width, oldHeight = map.height;
            map.width = (byte)widthBox.Value;
            map.height = (byte)heightBox.Value;
            mapSaver.repointLevelData(ref map, oldWidth, oldHeight);
            mapSaver.saveMapHeader(map);
            drawMap();
        }
        private void connectionBox_LostFocus(object sender, EventArgs e)
        {
            if (map == null)
                return;
            // The old connection byte goes to repointSecondHeader along with the new one in map;
            // its bits 8, 4, 2 and 1 mark the up, down, left and right connections that MapLoader
            // reads.
            byte old = map.connectionType;
            map.connectionType = (byte)connectionBox.Value;
            mapSaver.repointSecondHeader(ref map, old);
            mapSaver.saveMapHeader(map);
        }
        private void eventCountBox_ValueChanged(object sender, EventArgs e)
        {
            if (loading || map == null)
                return;
            // All four counts are passed at once, whichever box changed. fillBoxes then refreshes
            // the person range for the new people count and goes back to person 0.
            mapSaver.repointEvents(ref map, (int)peopleBox.Value, (int)warpsBox.Value, (int)signsBox.Value, (int)triggersBox.Value);
            mapSaver.saveMapHeader(map);
            fillBoxes();
            drawMap();
        }
        private void personBox_ValueChanged(object sender, EventArgs e)
        {
            if (!loading && map != null)
                fillPerson();
        }
        private void personDataBox_LostFocus(object sender, EventArgs e)
        {
            if (map == null || map.people.Length == 0)
                return;
            // Person is a class, so these fields change in the map's own array before saveEvents
            // writes the events.
            MapLoader.Person p = map.people[(int)personBox.Value];
            p.picture = (byte)spriteBox.Value;
            p.x = (byte)xBox.Value;
            p.y = (byte)yBox.Value;
            p.movement1 = (byte)movementBox.Value;
            p.palettetype = (byte)paletteBox.Value;
            mapSaver.saveEvents(map);
            drawMap();
        }

        /// <summary>
        /// The tileset's 8 palettes as rows of 4 swatches of 25 pixels.
        /// </summary>
        private void drawPalette()
        {
            // Drawn into the same image: a new one would lay the scrolled side panel out again.
            using (Graphics g = Graphics.FromImage(palettePictureBox.Image))
            {
                // 8 palettes of 4 colours at 25 pixels each fill exactly the 100 × 200 image made
                // for this box.
                for (int i = 0; i < 8; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        using (SolidBrush brush = new SolidBrush(tilesetLoader.goldPalette[i, j]))
                            g.FillRectangle(brush, j * 25, i * 25, 25, 25);
                    }
                }
            }
            // Drawing into the image does not repaint the box, so the box is invalidated.
            palettePictureBox.Invalidate();
        }
        private void palettePictureBox_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks past the 100 × 200 swatch area are ignored. Otherwise Y / 25 is the palette
            // and X / 25 the colour, so a click at (60, 130) edits colour 2 of palette 5.
            if (map == null || e.X >= 100 || e.Y >= 200)
                return;
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = tilesetLoader.goldPalette[e.Y / 25, e.X / 25];
                if (dialog.ShowDialog() == DialogResult.OK)
                    setPaletteColor(e.Y / 25, e.X / 25, dialog.Color);
            }
        }
        internal void setPaletteColor(int palette, int index, Color c)
        {
            // The colour is stored in the loader, the whole tileset is handed to saveTileset, and
            // then the swatches are redrawn.
            tilesetLoader.goldPalette[palette, index] = c;
            mapSaver.saveTileset(tilesetLoader);
            drawPalette();
        }

        /// <summary>
        /// Lists the grass set whose bank and map are the selected map's group and number, both
        /// counted from 1; a map with no set shows an empty list.
        /// </summary>
        private void fillWild()
        {
            wildPokemon.Clear();
            // grass1 is searched before grass2, and the first set matching the 1-based bank and
            // map wins; group 0, number 2 looks for bank 1, map 3.
            foreach (WildPokemonLoader.PokemonSet s in wildPokemonLoader.grass1.Concat(wildPokemonLoader.grass2))
            {
                if (s.bank == group + 1 && s.map == number + 1)
                {
                    // The list holds the sets' own entries, so edits made through wildPokemon
                    // change the sets that saveWildPokemon writes.
                    wildPokemon.AddRange(s.morningPokemon.Concat(s.dayPokemon).Concat(s.nightPokemon));
                    break;
                }
            }
            wildListBox.Items.Clear();
            for (int i = 0; i < wildPokemon.Count; i++)
                wildListBox.Items.Add(wildName(i));
        }
        private string wildName(int i)
        {
            // i / 7 picks the time of day and i % 7 + 1 the slot, so entry 9 reads "Jour 3"; the
            // names cover at most 21 entries.
            string[] times = { "Matin", "Jour", "Nuit" };
            return times[i / 7] + " " + (i % 7 + 1) + " : Nv " + wildPokemon[i].level.ToString("X2") + ", n° " + wildPokemon[i].id.ToString("X2");
        }
        private void wildListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 after the list is cleared or while nothing is selected.
            if (wildListBox.SelectedIndex == -1)
                return;
            levelBox.Value = wildPokemon[wildListBox.SelectedIndex].level;
            speciesBox.Value = wildPokemon[wildListBox.SelectedIndex].id;
        }
        private void wildBox_LostFocus(object sender, EventArgs e)
        {
            // Editing needs a selected entry. Its level and species are written in, all wild data
            // is saved, and only that line of the list is relabelled.
            int i = wildListBox.SelectedIndex;
            if (map == null || i == -1)
                return;
            wildPokemon[i].level = (byte)levelBox.Value;
            wildPokemon[i].id = (byte)speciesBox.Value;
            mapSaver.saveWildPokemon(wildPokemonLoader);
            wildListBox.Items[i] = wildName(i);
        }

        private void slotBox_ValueChanged(object sender, EventArgs e)
        {
            // Only shows the stored entry for the chosen slot; nothing is written until
            // spriteIdBox loses focus.
            if (map != null)
                spriteIdBox.Value = spriteLoader.spriteSets[group, (int)slotBox.Value];
        }
        private void spriteIdBox_LostFocus(object sender, EventArgs e)
        {
            if (map == null)
                return;
            // Sprite sets are indexed by group and slot, not by map. The map is redrawn afterwards
            // so its people are drawn again.
            spriteLoader.spriteSets[group, (int)slotBox.Value] = (byte)spriteIdBox.Value;
            spriteLoader.saveSpriteSets();
            drawMap();
        }

        /// <summary>
        /// Picks the script editor and keeps it in the settings for the next starts.
        /// </summary>
        private bool chooseScriptEditor()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Éditeur de scripts";
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                Properties.Settings.Default.ScriptEditor = dialog.FileName;
                // Saved so that the chosen path is read again on later starts without asking.
                Properties.Settings.Default.Save();
                return true;
            }
        }
        private void editeurMenuItem_Click(object sender, EventArgs e)
        {
            chooseScriptEditor();
        }
        /// <summary>
        /// Starts the script editor with the ROM's path and the selected map's script offset in hex.
        /// </summary>
        private void ouvrirScriptMenuItem_Click(object sender, EventArgs e)
        {
            // Without a stored editor path the user is asked for one, and cancelling that dialog
            // starts nothing.
            if (map == null || (string.IsNullOrEmpty(Properties.Settings.Default.ScriptEditor) && !chooseScriptEditor()))
                return;
            // The ROM path is quoted so that spaces survive, and the offset is bare hex: a
            // scriptLocation of 0x94ABC is passed as 94ABC.
            ProcessStartInfo info = new ProcessStartInfo(Properties.Settings.Default.ScriptEditor, "\"" + romPath + "\" " + map.scriptLocation.ToString("X"));
            // The editor path is run directly as a program, not opened through the shell.
            info.UseShellExecute = false;
            Process.Start(info);
        }

        /// <summary>
        /// A 32-pixel cell per block with its number in hex, then each person at
        /// ((x - 4) * 16, (y - 4) * 16).
        /// </summary>
        private void drawMap()
        {
            if (map == null)
                return;

            // One 32-pixel cell per block, so a 20 × 18 map gives a 640 × 576 bitmap; a fresh
            // bitmap is made because its size follows the map.
            Bitmap b = new Bitmap(map.width * 32, map.height * 32);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.White);
                for (int y = 0; y < map.height; y++)
                {
                    for (int x = 0; x < map.width; x++)
                    {
                        g.DrawRectangle(Pens.LightGray, x * 32, y * 32, 31, 31);
                        // The block number is drawn 6 and 9 pixels into its cell.
                        g.DrawString(map.tileData[x, y].ToString("X2"), Font, Brushes.Black, x * 32 + 6, y * 32 + 9);
                    }
                }
                foreach (MapLoader.Person p in map.people)
                {
                    // Person coordinates count in 16-pixel steps with 4 added, so x = 4, y = 4
                    // lands at (0, 0) and two steps span one block. Each sprite is disposed once
                    // it is drawn.
                    using (Bitmap sprite = spriteLoader.getSprite(p.picture, group, p.palettetype, spriteSetsCheckBox.Checked, p.movement1))
                        g.DrawImage(sprite, (p.x - 4) * 16, (p.y - 4) * 16);
                }
            }
            // The old image is disposed only after the new one is finished, just before it is
            // replaced.
            if (mapPictureBox.Image != null)
                mapPictureBox.Image.Dispose();
            mapPictureBox.Image = b;
        }
    }
}
