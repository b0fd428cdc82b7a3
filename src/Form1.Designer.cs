namespace JohtoMap
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fichierMenuItem = new System.Windows.Forms.ToolStripMenuItem("Fichier");
            this.ouvrirMenuItem = new System.Windows.Forms.ToolStripMenuItem("Ouvrir…");
            this.enregistrerMenuItem = new System.Windows.Forms.ToolStripMenuItem("Enregistrer");
            this.treeView = new System.Windows.Forms.TreeView();
            this.sidePanel = new System.Windows.Forms.FlowLayoutPanel();
            this.spriteSetsCheckBox = new System.Windows.Forms.CheckBox();
            this.mapPanel = new System.Windows.Forms.Panel();
            this.mapPictureBox = new System.Windows.Forms.PictureBox();
            // 
            // menuStrip
            // 
            this.fichierMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.ouvrirMenuItem, this.enregistrerMenuItem });
            this.ouvrirMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O;
            this.ouvrirMenuItem.Click += new System.EventHandler(this.ouvrirMenuItem_Click);
            this.enregistrerMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S;
            this.enregistrerMenuItem.Click += new System.EventHandler(this.enregistrerMenuItem_Click);
            this.menuStrip.Items.Add(this.fichierMenuItem);
            this.scriptMenuItem = new System.Windows.Forms.ToolStripMenuItem("Script");
            this.editeurMenuItem = new System.Windows.Forms.ToolStripMenuItem("Éditeur de scripts…");
            this.ouvrirScriptMenuItem = new System.Windows.Forms.ToolStripMenuItem("Ouvrir le script");
            this.scriptMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.editeurMenuItem, this.ouvrirScriptMenuItem });
            this.editeurMenuItem.Click += new System.EventHandler(this.editeurMenuItem_Click);
            this.ouvrirScriptMenuItem.Click += new System.EventHandler(this.ouvrirScriptMenuItem_Click);
            this.menuStrip.Items.Add(this.scriptMenuItem);
            // 
            // treeView
            // 
            this.treeView.Dock = System.Windows.Forms.DockStyle.Left;
            this.treeView.Width = 180;
            this.treeView.HideSelection = false;
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            // 
            // sidePanel
            // 
            this.sidePanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.sidePanel.Width = 260;
            this.sidePanel.AutoScroll = true;
            this.spriteSetsCheckBox.Text = "Sprite sets";
            this.spriteSetsCheckBox.Checked = true;
            this.spriteSetsCheckBox.CheckedChanged += new System.EventHandler(this.spriteSetsCheckBox_CheckedChanged);
            this.sidePanel.Controls.Add(this.spriteSetsCheckBox);
            this.sidePanel.SetFlowBreak(this.spriteSetsCheckBox, true);
            this.tilesetBox = addHexBox("Tileset", this.headerBox_LostFocus);
            this.typeBox = addHexBox("Type", this.headerBox_LostFocus);
            this.areaBox = addHexBox("Zone", this.headerBox_LostFocus);
            this.musicBox = addHexBox("Musique", this.headerBox_LostFocus);
            this.borderBox = addHexBox("Bordure", this.headerBox_LostFocus);
            this.blockBox = addHexBox("Bloc", null);
            this.widthBox = addNumberBox("Largeur", 1, 255, this.sizeBox_ValueChanged);
            this.heightBox = addNumberBox("Hauteur", 1, 255, this.sizeBox_ValueChanged);
            this.connectionBox = addHexBox("Connexions", this.connectionBox_LostFocus);
            this.peopleBox = addNumberBox("Personnages", 0, 255, this.eventCountBox_ValueChanged);
            this.warpsBox = addNumberBox("Warps", 0, 255, this.eventCountBox_ValueChanged);
            this.signsBox = addNumberBox("Panneaux", 0, 255, this.eventCountBox_ValueChanged);
            this.triggersBox = addNumberBox("Déclencheurs", 0, 255, this.eventCountBox_ValueChanged);
            this.personBox = addNumberBox("Personnage n°", 0, 0, this.personBox_ValueChanged);
            this.spriteBox = addHexBox("Sprite", this.personDataBox_LostFocus);
            this.xBox = addHexBox("X", this.personDataBox_LostFocus);
            this.yBox = addHexBox("Y", this.personDataBox_LostFocus);
            this.movementBox = addHexBox("Mouvement", this.personDataBox_LostFocus);
            this.paletteBox = addHexBox("Palette", this.personDataBox_LostFocus);
            this.palettePictureBox = new System.Windows.Forms.PictureBox();
            addBox("Palettes du tileset", this.palettePictureBox);
            this.palettePictureBox.Height = 200;
            this.palettePictureBox.Image = new System.Drawing.Bitmap(100, 200);
            this.palettePictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.palettePictureBox_MouseClick);
            this.wildListBox = new System.Windows.Forms.ListBox();
            addBox("Pokémon sauvages", this.wildListBox);
            this.wildListBox.Size = new System.Drawing.Size(220, 120);
            this.wildListBox.SelectedIndexChanged += new System.EventHandler(this.wildListBox_SelectedIndexChanged);
            this.levelBox = addHexBox("Niveau", this.wildBox_LostFocus);
            this.speciesBox = addHexBox("Espèce", this.wildBox_LostFocus);
            this.slotBox = addNumberBox("Sprite set n°", 0, 11, this.slotBox_ValueChanged);
            this.spriteIdBox = addHexBox("Sprite du set", this.spriteIdBox_LostFocus);
            // 
            // mapPanel
            // 
            this.mapPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mapPanel.AutoScroll = true;
            this.mapPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.mapPictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.mapPictureBox_MouseClick);
            this.mapPanel.Controls.Add(this.mapPictureBox);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(960, 640);
            this.Controls.Add(this.mapPanel);
            this.Controls.Add(this.sidePanel);
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Text = "JohtoMap";
        }

        internal System.Windows.Forms.MenuStrip menuStrip;
        internal System.Windows.Forms.ToolStripMenuItem fichierMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ouvrirMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem enregistrerMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem scriptMenuItem, editeurMenuItem, ouvrirScriptMenuItem;
        internal System.Windows.Forms.PictureBox palettePictureBox;
        internal System.Windows.Forms.ListBox wildListBox;
        internal HexTextBox levelBox, speciesBox, spriteIdBox;
        internal System.Windows.Forms.NumericUpDown slotBox;
        internal System.Windows.Forms.TreeView treeView;
        internal System.Windows.Forms.FlowLayoutPanel sidePanel;
        internal System.Windows.Forms.CheckBox spriteSetsCheckBox;
        internal System.Windows.Forms.Panel mapPanel;
        internal System.Windows.Forms.PictureBox mapPictureBox;
        internal HexTextBox tilesetBox, typeBox, areaBox, musicBox, borderBox, blockBox, connectionBox;
        internal HexTextBox spriteBox, xBox, yBox, movementBox, paletteBox;
        internal System.Windows.Forms.NumericUpDown widthBox, heightBox, peopleBox, warpsBox, signsBox, triggersBox, personBox;
    }
}
