/*
 * Reads sprite graphics, a palette set and a 26 × 12 sprite-set table from a GBHL.GBFile and draws
 * one sprite into a Bitmap. loadOnce has to run first, since it stores the file and fills palette
 * and spriteSets. saveSpriteSets writes spriteSets back through the same table of pointers.
 * getSprite decides which sprite to load, and loadSprite fills currentSpriteData with eight 8×8
 * tiles and may set realPal. getSprite then maps tile colour indexes through palette, makes colour
 * 0 transparent and resets realPal.
 */
using System.Drawing;

namespace JohtoMap
{
    public class SpriteLoader
    {
        private GBHL.GBFile gb;

        /// <summary>
        /// Eight palettes of four colours, indexed [palette, colour].
        /// </summary>
        private Color[, ] palette = new Color[8, 4];
        /// <summary>
        /// Tiles indexed [tile, x, y], whose values pick one of a palette's four colours;
        /// loadSprite replaces this array with eight tiles.
        /// </summary>
        private byte[, ,] currentSpriteData = new byte[4, 8, 8];
        /// <summary>
        /// The palette from the last loaded sprite's entry, or -1 when none; getSprite resets it
        /// after drawing so it does not carry over.
        /// </summary>
        private int realPal = -1;
        public byte[,] spriteSets = new byte[26, 12];

        public void loadOnce(GBHL.GBFile g)
        {
            gb = g;

            loadPalette();
            loadSpriteSets();
        }
        private void loadPalette()
        {
            palette = gb.GetPalette(0xB89E);
        }
        private void loadSpriteSets()
        {
            gb.BufferLocation = 0x1474C;
            for (int i = 0; i < 26; i++)
            {
                // Each of the 26 entries is a pointer in the table at 0x1474C, and the 12 bytes at
                // the address it gives form one set.
                int addr = gb.Get2BytePointerAddress(0x1474C + (i * 2)).Address;
                gb.BufferLocation = addr;
                for (int j = 0; j < 12; j++)
                    spriteSets[i, j] = gb.ReadByte();
            }
        }
        public void saveSpriteSets()
        {
            gb.BufferLocation = 0x1474C;
            for (int i = 0; i < 26; i++)
            {
                int addr = gb.Get2BytePointerAddress(0x1474C + (i * 2)).Address;
                gb.BufferLocation = addr;
                for (int j = 0; j < 12; j++)
                    gb.WriteByte(spriteSets[i, j]);
            }
        }
        /// <summary>
        /// bank selects a row of spriteSets, so it must be 0 to 25.
        /// </summary>
        private bool inSet(int sprite, int bank)
        {
            for (int i = 0; i < 12; i++)
            {
                if (spriteSets[bank, i] == sprite)
                    return true;
            }
            return false;
        }
        private void loadSprite(int sprite)
        {
            // Special ids are remapped before the lookup: 245 becomes 52, 244 becomes 3 and 243
            // becomes 81.
            if (sprite == 245) // Cut Tree sprite
            {
                sprite -= 0xC1;
            }
            else if (sprite == 244) // Rock Smash sprite
            {
                sprite = 3;
            }
            else if (sprite == 243) // Headbutt tree
            {
                sprite -= 0xA2;
            }
            
            byte offset;
            int addr;

            // Ids 0 to 0x5E use 6-byte entries from 0x147AE: a word, a byte whose high nibble is
            // read as frames, then tiles, bank and palette. Ids in neither range leave
            // currentSpriteData and realPal as they were.
            if (sprite + 1 <= 0x5F)
            {
                gb.BufferLocation = 0x147AE + (sprite * 6);
                ushort loadGFXFrom = gb.ReadWord();
                byte frames = (byte)(gb.ReadByte() >> 0x4);
                byte tiles = gb.ReadByte();
                byte bank = gb.ReadByte();
                byte pal = gb.ReadByte();
                // A zero palette byte leaves realPal as it was.
                if (pal != 0)
                    realPal = pal;

                // The word's high byte is the low part of the address, and its low byte minus 0x40
                // is the high part, plus bank × 0x4000. Example: word 0x1250 in bank 0x30 gives
                // 0xC0000 + 0x1000 + 0x12 = 0xC1012.
                addr = (bank * 16384) + (ushort)((loadGFXFrom & 0xFF00) >> 8) +
                    (ushort)((loadGFXFrom & 0xFF) - 0x40) * 0x100;

                currentSpriteData = new byte[8, 8, 8];
                gb.ReadTiles(8, 1, addr, ref currentSpriteData);
            }
            else if(sprite + 1 >= 0x80 && sprite + 1 <= 0xA2)
            {
                // Item Ball sprites
                sprite -= 0x7F;
                // Ids 0x7F to 0xA1 are shifted to 0 to 0x22 and looked up through two byte tables,
                // with one subtracted from the first byte read.
                gb.BufferLocation = 0x147A9 + sprite;
                offset = gb.ReadByte();
                offset--;

                gb.BufferLocation = 0x1417F + offset;
                offset = gb.ReadByte();

                gb.BufferLocation = 0x14422 + (offset * 2);
                // C# evaluates left to right, so the first byte read is the low part: bytes 0x34
                // and 0x45 give 0xE0000 + 0x34 + 0x500 = 0xE0534.
                addr = 0xE0000 + gb.ReadByte() + (gb.ReadByte() - 0x40) * 0x100;

                currentSpriteData = new byte[8, 8, 8];
                gb.ReadTiles(8, 1, addr, ref currentSpriteData);
            }
        }
        public Bitmap getSprite(int sprite, int bank, int paletteIndex, bool spritesets, byte movement)
        {
            int pal = paletteIndex;
            // Ids passed here are one higher than loadSprite's index. The requested sprite is
            // drawn when there is no bank (-1), when it is in the bank's set, when it is below 3
            // or equal to 0xF5, or when sprite sets are off; otherwise index 0 is drawn instead.
            if ((bank != -1 && inSet(sprite, bank)) || bank == -1 || sprite < 3 || sprite == 0xF5 || !spritesets)
            {
                loadSprite(sprite - 1);
                // The palette from the sprite's own entry is used only when the caller passes 0.
                if (realPal != -1 && paletteIndex == 0)
                    pal = realPal;
            }
            else
                loadSprite(0);

            // Reduces the palette number to 0 to 7: above 15 the high nibble is taken, then values
            // 8 to 15 lose 8. Examples: 0x2A gives 2, 0x9A gives 9 and then 1, and 11 gives 3.
            if (pal > 15)
                pal >>= 4;
            if (pal > 7)
                pal-= 8;

            // Any movement other than 0x15 draws a single 16×16 frame from tiles 0 to 3: tile 0
            // top left, 1 top right, 2 bottom left and 3 bottom right.
            if (movement != 0x15)
            {
                Bitmap nBmp = new Bitmap(16, 16);
                FastPixel fp = new FastPixel(nBmp);
                fp.rgbValues = new byte[nBmp.Width * nBmp.Height * 4];
                fp.Lock();
                for (int i = 0; i < 4; i++)
                {
                    for (int y = 0; y < 8; y++)
                    {
                        for (int x = 0; x < 8; x++)
                        {
                            fp.SetPixel(x + (i % 2) * 8, y + (i / 2) * 8, palette[pal, currentSpriteData[i, x, y]]);
                        }
                    }
                }
                fp.Unlock(true);
                // Colour 0 of the chosen palette becomes transparent.
                nBmp.MakeTransparent(palette[pal, 0]);
                realPal = -1;

                return nBmp;
            }
            else
            {
                // Movement 0x15 gives a 32×32 sheet: tiles 0 to 3 at the top left, tiles 4 to 7
                // below them, and mirrored copies in the right half.
                Bitmap nBmp = new Bitmap(32, 32);
                FastPixel fp = new FastPixel(nBmp);
                fp.rgbValues = new byte[nBmp.Width * nBmp.Height * 4];
                fp.Lock();
                for (int i = 0; i < 4; i++)
                {
                    for (int y = 0; y < 8; y++)
                    {
                        for (int x = 0; x < 8; x++)
                        {
                            fp.SetPixel(x + (i % 2) * 8, y + (i / 2) * 8, palette[pal, currentSpriteData[i, x, y]]);
                        }
                    }
                }
                for (int i = 0; i < 4; i++)
                {
                    for (int y = 0; y < 8; y++)
                    {
                        for (int x = 0; x < 8; x++)
                        {
                            fp.SetPixel(x + (i % 2) * 8, y + (i / 2) * 8 + 0x10, palette[pal, currentSpriteData[i + 4, x, y]]);
                        }
                    }
                }
                // Draws the mirror image of the top frame at x 16 to 31. Each tile is read with x
                // reversed and the columns swap, so tile 1 goes top left, 0 top right, 3 bottom
                // left and 2 bottom right; the loop ends after tile 3.
                int hmod = 0;
                int vmod = 0;
                int tile = 1;
                while (true)
                {
                    for (int y = 0; y < 8; y++)
                    {
                        for (int x = 0; x < 8; x++)
                        {
                            fp.SetPixel(x + hmod * 8 + 0x10, y + vmod * 8, palette[pal, currentSpriteData[tile, 7 - x, y]]);
                        }
                    }
                    if (tile == 1)
                    {
                        tile = 0;
                        hmod = 1;
                    }
                    else if (tile == 2)
                    {
                        tile = 3;
                        hmod = 0;
                        vmod = 1;
                    }
                    else if (tile == 0)
                    {
                        tile = 2;
                        hmod = 1;
                        vmod = 1;
                    }
                    else
                        break;
                }
                // The same mirroring for tiles 4 to 7 at y 16 to 31.
                hmod = 0;
                vmod = 0;
                tile = 1;
                while (true)
                {
                    for (int y = 0; y < 8; y++)
                    {
                        for (int x = 0; x < 8; x++)
                        {
                            fp.SetPixel(x + hmod * 8 + 0x10, y + vmod * 8 + 0x10, palette[pal, currentSpriteData[tile + 4, 7 - x, y]]);
                        }
                    }
                    if (tile == 1)
                    {
                        tile = 0;
                        hmod = 1;
                    }
                    else if (tile == 2)
                    {
                        tile = 3;
                        hmod = 0;
                        vmod = 1;
                    }
                    else if (tile == 0)
                    {
                        tile = 2;
                        hmod = 1;
                        vmod = 1;
                    }
                    else
                        break;
                }
                fp.Unlock(true);
                nBmp.MakeTransparent(palette[pal, 0]);
                realPal = -1;

                return nBmp;
            }
        }
    }
}
