/*
 * Reads every map header, block grid and event list out of the ROM buffer into Map objects,
 * grouped as in the map table. loadMaps walks 26 group pointers, and loadMap follows each 9-byte
 * primary header to its second header, connections and block data before loadEvents reads the four
 * event lists. All reading goes through one GBFile whose BufferLocation is set before each run of
 * sequential reads, so the order of the ReadByte and ReadWord calls is the file layout.
 * readPointer turns a bank byte and a 2-byte address into a file offset.
 */
namespace JohtoMap
{
    /// <summary>
    /// Reads every map of the 26 groups: the group pointers at 0x940ED point into bank 0x25 at
    /// 9-byte primary headers, and each thing is read where MapSaver writes it.
    /// </summary>
    public class MapLoader
    {
        public class Warp
        {
            public byte y, x, destPoint, destBank, destMap;
        }
        public class Trigger
        {
            public byte flag, y, x, unknown1, scriptp1, scriptp2, unknown2, unknown3;
        }
        public class Sign
        {
            public byte y, x, direction, scriptp1, scriptp2;
        }
        public class Person
        {
            public byte picture, y, x, movement1, movement2, unknown1, unknown2, palettetype, item, scriptp1, scriptp2, unknown3, unknown4;
        }

        private GBHL.GBFile gb;
        /// <summary>
        /// maps[group][number], both counted from 0.
        /// </summary>
        public Map[][] maps = new Map[26][];

        public MapLoader(GBHL.GBFile g)
        {
            gb = g;
        }

        public void loadMaps()
        {
            for (int i = 0; i < 26; i++)
            {
                // Each group has a 2-byte pointer in the table at 0x940ED, so group i's entry is
                // at 0x940ED + 2i.
                int start = gb.Get2BytePointerAddress(0x940ED + (i * 2)).Address;
                // A group ends where the next one starts, and the last group holds 11 maps.
                int count = 11;
                if (i < 25)
                    count = (gb.Get2BytePointerAddress(0x940ED + ((i + 1) * 2)).Address - start) / 9;

                maps[i] = new Map[count];
                for (int j = 0; j < count; j++)
                    maps[i][j] = loadMap(start + (j * 9));
            }
        }
        private Map loadMap(int location)
        {
            Map m = new Map();
            m.primaryHeaderLocation = location;
            gb.BufferLocation = location;
            // Primary header order: second-header bank, tileset, type, a 2-byte pointer in that
            // bank, area, music; the last two of the 9 bytes are not read.
            m.secondHeaderBank = gb.ReadByte();
            m.tileset = gb.ReadByte();
            m.mapType = gb.ReadByte();
            m.secondHeaderLocation = readPointer(m.secondHeaderBank);
            m.area = gb.ReadByte();
            m.music = gb.ReadByte();

            // Second header order: border, height, width, block bank and pointer, one bank shared
            // by script and events, their two pointers, then the connection bits.
            gb.BufferLocation = m.secondHeaderLocation;
            m.border = gb.ReadByte();
            m.height = gb.ReadByte();
            m.width = gb.ReadByte();
            m.tileDataLocation = readPointer(gb.ReadByte());
            m.etBank = gb.ReadByte();
            m.scriptLocation = readPointer(m.etBank);
            m.eventLocation = readPointer(m.etBank);
            m.connectionType = gb.ReadByte();
            // Only connections whose bit is set take up bytes, 12 each, in up, down, left, right
            // order, so 0x0A reads an up block and then a left block, 24 bytes in all.
            m.connectionUp = readConnection((m.connectionType & 0x8) != 0);
            m.connectionDown = readConnection((m.connectionType & 0x4) != 0);
            m.connectionLeft = readConnection((m.connectionType & 0x2) != 0);
            m.connectionRight = readConnection((m.connectionType & 0x1) != 0);

            gb.BufferLocation = m.tileDataLocation;
            // Blocks are stored row by row with width bytes per row, and are kept as [x, y].
            m.tileData = new byte[m.width, m.height];
            for (int i = 0; i < m.height; i++)
            {
                for (int j = 0; j < m.width; j++)
                    m.tileData[j, i] = gb.ReadByte();
            }

            loadEvents(m);
            return m;
        }
        /// <summary>
        /// Reads a 2-byte pointer at the current location and places it in the given bank.
        /// </summary>
        private int readPointer(byte bank)
        {
            // The address is reduced below 0x4000 and added to bank × 0x4000: bank 0x25 with
            // 0x4ABC gives 0x94000 + 0x0ABC = 0x94ABC.
            return bank * 0x4000 + gb.ReadWord() % 0x4000;
        }
        private Connection readConnection(bool present)
        {
            Connection c = new Connection();
            // An absent connection reads nothing and stays all zeros, which leaves the position at
            // the next connection.
            if (!present)
                return c;

            c.bank = gb.ReadByte();
            c.number = gb.ReadByte();
            c.tileDataPointer = new byte[] { gb.ReadByte(), gb.ReadByte() };
            c.memoryOtherPointer = new byte[] { gb.ReadByte(), gb.ReadByte() };
            c.height = gb.ReadByte();
            c.width = gb.ReadByte();
            c.yOffset = gb.ReadByte();
            c.xOffset = gb.ReadByte();
            c.memoryCurrentPointer = new byte[] { gb.ReadByte(), gb.ReadByte() };
            return c;
        }
        private void loadEvents(Map m)
        {
            // Two filler bytes, then count-prefixed warps, triggers, signs and people.
            gb.BufferLocation = m.eventLocation + 2;
            // Each list is a count byte followed by that many fixed-size records: 5 bytes per
            // warp, 8 per trigger, 5 per sign and 13 per person.
            m.warps = new Warp[gb.ReadByte()];
            for (int i = 0; i < m.warps.Length; i++)
            {
                Warp w = m.warps[i] = new Warp();
                w.y = gb.ReadByte();
                w.x = gb.ReadByte();
                // The stored value is one higher than the one kept here, and a stored 0 wraps to
                // 255 through the byte cast.
                w.destPoint = (byte)(gb.ReadByte() - 1);
                w.destBank = gb.ReadByte();
                w.destMap = gb.ReadByte();
            }

            m.triggers = new Trigger[gb.ReadByte()];
            for (int i = 0; i < m.triggers.Length; i++)
            {
                Trigger t = m.triggers[i] = new Trigger();
                t.flag = gb.ReadByte();
                t.y = gb.ReadByte();
                t.x = gb.ReadByte();
                t.unknown1 = gb.ReadByte();
                t.scriptp1 = gb.ReadByte();
                t.scriptp2 = gb.ReadByte();
                t.unknown2 = gb.ReadByte();
                t.unknown3 = gb.ReadByte();
            }

            m.signs = new Sign[gb.ReadByte()];
            for (int i = 0; i < m.signs.Length; i++)
            {
                Sign s = m.signs[i] = new Sign();
                s.y = gb.ReadByte();
                s.x = gb.ReadByte();
                s.direction = gb.ReadByte();
                s.scriptp1 = gb.ReadByte();
                s.scriptp2 = gb.ReadByte();
            }

            m.people = new Person[gb.ReadByte()];
            for (int i = 0; i < m.people.Length; i++)
            {
                Person p = m.people[i] = new Person();
                p.picture = gb.ReadByte();
                p.y = gb.ReadByte();
                p.x = gb.ReadByte();
                p.movement1 = gb.ReadByte();
                p.movement2 = gb.ReadByte();
                p.unknown1 = gb.ReadByte();
                p.unknown2 = gb.ReadByte();
                p.palettetype = gb.ReadByte();
                p.item = gb.ReadByte();
                p.scriptp1 = gb.ReadByte();
                p.scriptp2 = gb.ReadByte();
                p.unknown3 = gb.ReadByte();
                p.unknown4 = gb.ReadByte();
            }
        }
    }
}
