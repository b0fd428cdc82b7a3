// Replacement for GBHL, the Game Boy file library that no package registry serves. It holds only
// the members the editor calls, written from how the editor uses them: a ROM buffer with a cursor,
// little-endian words and 2-byte bank pointers, palettes of 5-bit colours and 2bpp tiles.
using System.Drawing;

namespace GBHL
{
    public struct Pointer
    {
        public int Address;
    }

    public class GBFile
    {
        public byte[] Buffer;
        public int BufferLocation;

        public GBFile(byte[] data)
        {
            Buffer = data;
        }

        public byte ReadByte()
        {
            return Buffer[BufferLocation++];
        }
        public ushort ReadWord()
        {
            return (ushort)(ReadByte() + (ReadByte() << 8));
        }
        public void WriteByte(byte b)
        {
            Buffer[BufferLocation++] = b;
        }
        public void WriteBytes(byte[] bytes)
        {
            foreach (byte b in bytes)
                WriteByte(b);
        }
        public void WriteWord(ushort w)
        {
            WriteByte((byte)w);
            WriteByte((byte)(w >> 8));
        }

        /// <summary>
        /// The 2 bytes a pointer to the offset is stored as: banks from 1 on are seen at 0x4000.
        /// </summary>
        public byte[] Get2BytePointer(int address)
        {
            int p = (address >= 0x4000 ? address % 0x4000 + 0x4000 : address);
            return new byte[] { (byte)p, (byte)(p >> 8) };
        }
        /// <summary>
        /// Reads the pointer stored at the address and resolves it inside the address's own bank.
        /// </summary>
        public Pointer Get2BytePointerAddress(int address)
        {
            int p = Buffer[address] + (Buffer[address + 1] << 8);
            return new Pointer { Address = (address / 0x4000) * 0x4000 + p % 0x4000 };
        }

        /// <summary>
        /// 8 palettes of 4 colours, 2 bytes each, 5 bits a channel with red lowest.
        /// </summary>
        public Color[,] GetPalette(int address)
        {
            Color[,] palette = new Color[8, 4];
            BufferLocation = address;
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    int c = ReadWord();
                    palette[i, j] = Color.FromArgb((c & 0x1F) * 8, ((c >> 5) & 0x1F) * 8, ((c >> 10) & 0x1F) * 8);
                }
            }
            return palette;
        }

        /// <summary>
        /// Reads width * height 2bpp tiles into data[tile, x, y]. Each row is a low then a high
        /// bit-plane byte, bit 7 leftmost.
        /// </summary>
        public void ReadTiles(int width, int height, int address, ref byte[,,] data)
        {
            for (int t = 0; t < width * height; t++)
            {
                for (int y = 0; y < 8; y++)
                {
                    byte low = Buffer[address + t * 16 + y * 2];
                    byte high = Buffer[address + t * 16 + y * 2 + 1];
                    for (int x = 0; x < 8; x++)
                        data[t, x, y] = (byte)(((low >> (7 - x)) & 1) | (((high >> (7 - x)) & 1) << 1));
                }
            }
        }
    }
}
