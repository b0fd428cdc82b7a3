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
            drawMap();
        }
        private void spriteSetsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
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
