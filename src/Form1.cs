using System;
using System.Drawing;
using System.IO;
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
        internal MapSaver mapSaver;
        internal SpriteLoader spriteLoader;
        internal MapLoader mapLoader;
        internal WildPokemonLoader wildPokemonLoader;
        internal TilesetLoader tilesetLoader;
        internal Map map;
        internal int group;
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
            int c = r + (g << 5) + (b << 10);
            return new byte[] { (byte)c, (byte)(c >> 8) };
        }

        public void openRom(string path)
        {
            romPath = path;
            gb = new GBHL.GBFile(File.ReadAllBytes(path));
            mapSaver = new MapSaver(gb);
            spriteLoader = new SpriteLoader();
            spriteLoader.loadOnce(gb);
            mapLoader = new MapLoader(gb);
            mapLoader.loadMaps();
            wildPokemonLoader = new WildPokemonLoader(gb);

            map = null;
            treeView.Nodes.Clear();
            for (int i = 0; i < mapLoader.maps.Length; i++)
            {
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
            if (gb != null)
                File.WriteAllBytes(romPath, gb.Buffer);
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            CustomTreeNode node = e.Node as CustomTreeNode;
            if (node == null)
                return;

            map = node.AssignedMap;
            group = node.Parent.Index;
            tilesetLoader = new TilesetLoader(gb, map.tileset);
            fillBoxes();
            drawMap();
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
            sidePanel.Controls.Add(new Label { Text = label, Width = 110, TextAlign = ContentAlignment.MiddleLeft });
            box.Width = 100;
            sidePanel.Controls.Add(box);
        }
        private HexTextBox addHexBox(string label, EventHandler left)
        {
            HexTextBox box = new HexTextBox();
            box.BitLength = HexTextBox.BitLengths.Byte;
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
            personBox.Value = 0;
            personBox.Maximum = Math.Max(0, map.people.Length - 1);
            fillPerson();
            loading = false;
        }
        private void fillPerson()
        {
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
            map.tileset = (byte)tilesetBox.Value;
            map.mapType = (byte)typeBox.Value;
            map.area = (byte)areaBox.Value;
            map.music = (byte)musicBox.Value;
            map.border = (byte)borderBox.Value;
            mapSaver.saveMapHeader(map);
            tilesetLoader = new TilesetLoader(gb, map.tileset);
        }
        private void mapPictureBox_MouseClick(object sender, MouseEventArgs e)
        {
            if (map == null || e.Button != MouseButtons.Left || e.X / 32 >= map.width || e.Y / 32 >= map.height)
                return;
            // The map takes no focus, so the box keeps it: setting its text formats what was typed.
            blockBox.Text = blockBox.Text;
            map.tileData[e.X / 32, e.Y / 32] = (byte)blockBox.Value;
            mapSaver.saveTileData(map);
            drawMap();
        }
        private void sizeBox_ValueChanged(object sender, EventArgs e)
        {
            if (loading || map == null)
                return;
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
            byte old = map.connectionType;
            map.connectionType = (byte)connectionBox.Value;
            mapSaver.repointSecondHeader(ref map, old);
            mapSaver.saveMapHeader(map);
        }
        private void eventCountBox_ValueChanged(object sender, EventArgs e)
        {
            if (loading || map == null)
                return;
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
        /// A 32-pixel cell per block with its number in hex, then each person at
        /// ((x - 4) * 16, (y - 4) * 16).
        /// </summary>
        internal void drawMap()
        {
            if (map == null)
                return;

            Bitmap b = new Bitmap(map.width * 32, map.height * 32);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.White);
                for (int y = 0; y < map.height; y++)
                {
                    for (int x = 0; x < map.width; x++)
                    {
                        g.DrawRectangle(Pens.LightGray, x * 32, y * 32, 31, 31);
                        g.DrawString(map.tileData[x, y].ToString("X2"), Font, Brushes.Black, x * 32 + 6, y * 32 + 9);
                    }
                }
                foreach (MapLoader.Person p in map.people)
                    g.DrawImage(spriteLoader.getSprite(p.picture, group, p.palettetype, spriteSetsCheckBox.Checked, p.movement1), (p.x - 4) * 16, (p.y - 4) * 16);
            }
            if (mapPictureBox.Image != null)
                mapPictureBox.Image.Dispose();
            mapPictureBox.Image = b;
        }
    }
}
