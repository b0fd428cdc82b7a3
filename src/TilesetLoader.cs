using System.Drawing;

namespace JohtoMap
{
    /// <summary>
    /// Reads one tileset through its 15-byte header: bank and pointer of graphics, of blocks and
    /// of collision, the animation word, an unused word and the palette-map pointer in the
    /// table's bank. The 8 palettes are shared; tilesets 1 to 3 keep palette 3 (water) apart.
    /// </summary>
    public class TilesetLoader
    {
        public const int headerLocation = 0x4D596;
        public const int sharedPaletteLocation = 0xB71E;
        public const int sharedWaterPaletteLocation = 0xB75E;

        public int formationDataLocation;
        public int collisionLocation;
        public int paletteIndexLocation;
        public int paletteLocation = sharedPaletteLocation;
        public int waterPaletteLocation = -1;

        /// <summary>
        /// 128 blocks of 16 bytes.
        /// </summary>
        public byte[] goldFormatData = new byte[128 * 16];
        /// <summary>
        /// 128 collision entries of 4 bytes.
        /// </summary>
        public byte[] collisionData = new byte[128 * 4];
        /// <summary>
        /// 256 4-bit palette numbers, two to a byte in the ROM with the even entry in the low
        /// nibble.
        /// </summary>
        public byte[] goldPaletteIndex = new byte[256];
        public Color[,] goldPalette;

        public TilesetLoader(GBHL.GBFile gb, int tileset)
        {
            gb.BufferLocation = headerLocation + (tileset * 15) + 3;
            formationDataLocation = gb.ReadByte() * 0x4000 + gb.ReadWord() % 0x4000;
            collisionLocation = gb.ReadByte() * 0x4000 + gb.ReadWord() % 0x4000;
            paletteIndexLocation = gb.Get2BytePointerAddress(headerLocation + (tileset * 15) + 13).Address;

            gb.BufferLocation = formationDataLocation;
            for (int i = 0; i < goldFormatData.Length; i++)
                goldFormatData[i] = gb.ReadByte();

            gb.BufferLocation = collisionLocation;
            for (int i = 0; i < collisionData.Length; i++)
                collisionData[i] = gb.ReadByte();

            gb.BufferLocation = paletteIndexLocation;
            for (int i = 0; i < 128; i++)
            {
                byte b = gb.ReadByte();
                goldPaletteIndex[i * 2] = (byte)(b & 0xF);
                goldPaletteIndex[(i * 2) + 1] = (byte)(b >> 4);
            }

            goldPalette = gb.GetPalette(paletteLocation);
            if (tileset >= 1 && tileset <= 3)
            {
                waterPaletteLocation = sharedWaterPaletteLocation;
                Color[,] water = gb.GetPalette(waterPaletteLocation);
                for (int j = 0; j < 4; j++)
                    goldPalette[3, j] = water[0, j];
            }
        }
    }
}
