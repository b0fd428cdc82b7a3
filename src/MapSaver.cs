/*
 * Writes edited map, event, tileset and wild-encounter data back into the GBHL.GBFile buffer. Each
 * method moves BufferLocation to a stored offset and writes fields one after another, so the write
 * order is the on-file layout. When a map's tile data, connection list or events grow, the repoint
 * methods use findFreeSpace to look for a long enough run of zero bytes and store the new offset
 * in the Map; data of the same or smaller size stays where it was. If no space is found they show
 * a message box and return with the Map unchanged. saveMapHeader is what writes the tile-data and
 * event pointers, so it has to run after repointLevelData or repointEvents for the header to reach
 * the moved data.
 */
using System;
using System.Windows.Forms;

namespace JohtoMap
{
    public class MapSaver
    {
        /// <summary>
        /// findFreeSpace moves this same cursor, so each write sequence here sets BufferLocation
        /// again after a search.
        /// </summary>
        private GBHL.GBFile gb;

        public MapSaver(GBHL.GBFile g)
        {
            gb = g;
        }
        /// <summary>
        /// Expects m.width and m.height to hold the new size already, while oldWidth and oldHeight
        /// describe m.tileData as it is. Example: 4×3 to 5×2 has area 10, not more than 12, so the
        /// data is rewritten in place. Columns 0 to 3 of rows 0 and 1 are kept, column 4 is filled
        /// with 0 and row 2 is dropped.
        /// </summary>
        public void repointLevelData(ref Map m, int oldWidth, int oldHeight)
        {
            int loc = m.tileDataLocation;
            // Only a larger area triggers a search from 0x8000; otherwise the old location is
            // reused, which is why loc can be -1 only after a search.
            if (m.width * m.height > oldWidth * oldHeight)
                loc = findFreeSpace(m.width * m.height);

            if (loc == -1)
            {
                MessageBox.Show("Impossible de trouver de l'espace libre pour repointer les données.", "Manque d'espace libre");
                return;
            }

            m.tileDataLocation = loc;
            gb.BufferLocation = m.tileDataLocation;
            // New cells start at 0 because a new byte array is zero-filled.
            byte[, ] temp = new byte[m.width, m.height];
            // The loops run over the old size and skip cells outside the new one, so neither array
            // is indexed out of range.
            for (int i = 0; i < oldHeight; i++)
            {
                for (int j = 0; j < oldWidth; j++)
                {
                    if (j < m.width && i < m.height)
                        temp[j, i] = m.tileData[j, i];
                }
            }

            // Bytes go out row by row with x fastest, the same order saveTileData uses; the old
            // bytes are not cleared when the data moves.
            for (int i = 0; i < m.height; i++)
            {
                for (int j = 0; j < m.width; j++)
                    gb.WriteByte(temp[j, i]);
            }

            m.tileData = temp;
        }
	public void repointSecondHeader(ref Map m, byte old)
	{
		// Each set bit of the connection-type byte is one connection block, so only the count
		// matters: the same number of blocks or fewer fit where the header already is.
		int ocount = getConnectionCount(old);
		int ncount = getConnectionCount(m.connectionType);

		if (ncount <= ocount)
			return;

		// The fixed part is 12 bytes: the 11 header bytes saveMapHeader writes plus the
		// connection-type byte, then a 12-byte block for each connection.
		int loc = findFreeSpace(12 + 12 * ncount, m.secondHeaderBank);
		// The current bank is tried first; failing that, the whole file from 0x8000 is searched.
		if (loc == -1)
			loc = findFreeSpace(12 + 12 * ncount);

		if (loc == -1)
		{
			MessageBox.Show("Impossible de trouver de l'espace libre pour repointer les données de connexion.", "Manque d'espace libre");
			return;
		}

		// The offset is kept both as a bank number and as the full offset; for example, loc
		// 0x52340 gives bank 0x14. Nothing is copied here: saveMapHeader later writes the whole
		// second header at this new place.
		m.secondHeaderBank = (byte)(loc / 0x4000);
		m.secondHeaderLocation = loc;

		// Patches the primary header now: the bank byte first, then a skip past the tileset and
		// mapType bytes to the pointer, the same layout saveMapHeader writes.
		gb.BufferLocation = m.primaryHeaderLocation;
		gb.WriteByte((byte)(loc / 0x4000));
		gb.BufferLocation += 2;
		gb.WriteBytes(gb.Get2BytePointer(loc));
	}
	public void saveTileset(TilesetLoader t)
	{
		gb.BufferLocation = t.formationDataLocation;
		gb.WriteBytes(t.goldFormatData);

		gb.BufferLocation = t.paletteIndexLocation;
		byte[] paletteIndex = t.goldPaletteIndex;
		int i;
		for (i = 0; i < 128; i++)
		{
                        // Two 4-bit palette numbers share a byte, with the even entry in the low
                        // nibble: entries 3 and 5 become 0x53, so 256 entries fill 128 bytes.
                        gb.WriteByte((byte)(paletteIndex[i * 2] + (paletteIndex[(i * 2) + 1] << 4)));
		}

		gb.BufferLocation = t.paletteLocation;
		// Channels are divided by 8 to go from 0–255 to 0–31 before getColorValues builds the
		// stored bytes. Without a water palette all eight palettes go out in one block; with one,
		// only palettes 0 to 2 are written here.
		for (i = 0; i < ((t.waterPaletteLocation == -1) ? 8 : 3); i++)
		{
			for (int j = 0; j < 4; j++)
				gb.WriteBytes(Form1.getColorValues(t.goldPalette[i, j].R / 8, t.goldPalette[i, j].G / 8, t.goldPalette[i, j].B / 8));
		}
		// Collision data is written before the water-palette check, so it is saved in both cases.
		gb.BufferLocation = t.collisionLocation;
		gb.WriteBytes(t.collisionData);
		if (t.waterPaletteLocation == -1)
			return;

		// In this case palette 3 goes to waterPaletteLocation instead of into the main block.
		gb.BufferLocation = t.waterPaletteLocation;
		for (int j = 0; j < 4; j++)
			gb.WriteBytes(Form1.getColorValues(t.goldPalette[3, j].R / 8, t.goldPalette[3, j].G / 8, t.goldPalette[3, j].B / 8));

		// Palettes 4 to 7 resume at paletteLocation + 32; bytes from the end of palette 2 up to
		// that offset are left as they are.
		gb.BufferLocation = t.paletteLocation + 32;

		for (i = 4; i < 8; i++)
		{
			for (int j = 0; j < 4; j++)
				gb.WriteBytes(Form1.getColorValues(t.goldPalette[i, j].R / 8, t.goldPalette[i, j].G / 8, t.goldPalette[i, j].B / 8));
		}
	}
        /// <summary>
        /// Counts the set bits among the low four bits, one per direction: 0xB (1011) gives 3.
        /// Values above 0xF match no case and count 0.
        /// </summary>
        private int getConnectionCount(int i)
        {
            int count = 0;
            switch (i)
            {
                case 0:
                    count = 0;
                    break;
                case 1:
                case 2:
                case 4:
                case 8:
                    count = 1;
                    break;
                case 3:
                case 5:
                case 6:
                case 9:
                case 10:
                case 12:
                    count = 2;
                    break;
                case 7:
                case 0xB:
                case 0xD:
                case 0xE:
                    count = 3;
                    break;
                case 0xF:
                    count = 4;
                    break;
            }

            return count;
        }
        /// <summary>
        /// Two tables are written at fixed offsets, grass1 and then grass2. Each set is bank, map
        /// and three frequency bytes, followed by every morning, day and night entry as a level/id
        /// pair. No count or end marker is written, so the byte length is exactly what the lists
        /// hold.
        /// </summary>
        public void saveWildPokemon(WildPokemonLoader w)
        {
            gb.BufferLocation = 0x2C7D4;
            foreach (WildPokemonLoader.PokemonSet s in w.grass1)
            {
                gb.WriteByte(s.bank);
                gb.WriteByte(s.map);
                gb.WriteByte(s.morningFreq);
                gb.WriteByte(s.dayFreq);
                gb.WriteByte(s.nightFreq);

                foreach (WildPokemonLoader.Pokemon poke in s.morningPokemon)
                {
                    gb.WriteByte(poke.level);
                    gb.WriteByte(poke.id);
                }
                foreach (WildPokemonLoader.Pokemon poke in s.dayPokemon)
                {
                    gb.WriteByte(poke.level);
                    gb.WriteByte(poke.id);
                }
                foreach (WildPokemonLoader.Pokemon poke in s.nightPokemon)
                {
                    gb.WriteByte(poke.level);
                    gb.WriteByte(poke.id);
                }
            }
            gb.BufferLocation = 0x2AC2F;
            foreach (WildPokemonLoader.PokemonSet s in w.grass2)
            {
                gb.WriteByte(s.bank);
                gb.WriteByte(s.map);
                gb.WriteByte(s.morningFreq);
                gb.WriteByte(s.dayFreq);
                gb.WriteByte(s.nightFreq);

                foreach (WildPokemonLoader.Pokemon poke in s.morningPokemon)
                {
                    gb.WriteByte(poke.level);
                    gb.WriteByte(poke.id);
                }
                foreach (WildPokemonLoader.Pokemon poke in s.dayPokemon)
                {
                    gb.WriteByte(poke.level);
                    gb.WriteByte(poke.id);
                }
                foreach (WildPokemonLoader.Pokemon poke in s.nightPokemon)
                {
                    gb.WriteByte(poke.level);
                    gb.WriteByte(poke.id);
                }
            }
        }
        /// <summary>
        /// Entry sizes match what saveEvents writes: 13 bytes per person, 5 per sign, 8 per trigger
        /// and 5 per warp. Example: 2 people, 1 warp and 1 trigger need 26 + 5 + 8 = 39 bytes, so
        /// 45 are searched for.
        /// </summary>
        public void repointEvents(ref Map m, int newPeople, int newWarps, int newSigns, int newTriggers)
        {
            int oldLength = m.people.Length * 0xD + m.signs.Length * 0x5 + m.triggers.Length * 0x8 + m.warps.Length * 0x5;
            int newLength = newPeople * 0xD + 0x5 * newSigns + 0x8 * newTriggers + 0x5 * newWarps;
            // The search stays in etBank because the second header stores a single bank byte,
            // etBank, ahead of both the script and event pointers. saveEvents writes two filler
            // bytes and four counts before the entries.
            int loc = findFreeSpace(newLength + 0x6, m.etBank);

            // The search result is used only when the events grow; otherwise they are rewritten at
            // eventLocation even if no space was found.
            if (newLength > oldLength)
            {
                if (loc == -1)
                {
                    MessageBox.Show("Impossible de trouver de l'espace libre pour repointer les données des Events.", "Manque d'espace libre");
                    return;
                }
            }

            MapLoader.Person[] n_people = new MapLoader.Person[newPeople];
            MapLoader.Sign[] n_signs = new MapLoader.Sign[newSigns];
            MapLoader.Trigger[] n_triggers = new MapLoader.Trigger[newTriggers];
            MapLoader.Warp[] n_warps = new MapLoader.Warp[newWarps];

            // Existing entries are copied in order and cut off when a count drops. A new person is
            // placed at (4, 4) with picture 1, while new warps, signs and triggers come from their
            // parameterless constructors.
            for (int i = 0; i < newPeople; i++)
            {
                if (i > m.people.Length - 1)
                {
                    n_people[i] = new MapLoader.Person();
                    n_people[i].picture = 0x1;
                    n_people[i].x = 4;
                    n_people[i].y = 4;
                }
                else
                    n_people[i] = m.people[i];
            }
            for (int i = 0; i < newWarps; i++)
            {
                if (i > m.warps.Length - 1)
                    n_warps[i] = new MapLoader.Warp();
                else
                    n_warps[i] = m.warps[i];
            }
            for (int i = 0; i < newSigns; i++)
            {
                if (i > m.signs.Length - 1)
                    n_signs[i] = new MapLoader.Sign();
                else
                    n_signs[i] = m.signs[i];
            }
            for (int i = 0; i < newTriggers; i++)
            {
                if (i > m.triggers.Length - 1)
                    n_triggers[i] = new MapLoader.Trigger();
                else
                    n_triggers[i] = m.triggers[i];
            }

            if(newLength > oldLength)
                m.eventLocation = loc;
            m.people = n_people;
            m.signs = n_signs;
            m.triggers = n_triggers;
            m.warps = n_warps;

            // Writes at the eventLocation that may have just moved; the header pointer to it
            // changes only when saveMapHeader runs.
            saveEvents(m);
        }
        public void saveEvents(Map m)
        {
            // Layout: a zero word, then warps, triggers, signs and people, each list led by its
            // count as one byte.
            gb.BufferLocation = m.eventLocation;
            gb.WriteWord(0);
            gb.WriteByte((byte)m.warps.Length);
            foreach (MapLoader.Warp w in m.warps)
            {
                gb.WriteByte(w.y);
                gb.WriteByte(w.x);
                // The stored byte is destPoint + 1, so a destPoint of 0 goes out as 1.
                gb.WriteByte((byte)(w.destPoint + 1));
                gb.WriteByte(w.destBank);
                gb.WriteByte(w.destMap);
            }

            gb.WriteByte((byte)m.triggers.Length);
            foreach (MapLoader.Trigger t in m.triggers)
            {
                gb.WriteByte(t.flag);
                gb.WriteByte(t.y);
                gb.WriteByte(t.x);
                gb.WriteByte(t.unknown1);
                gb.WriteByte(t.scriptp1);
                gb.WriteByte(t.scriptp2);
                gb.WriteByte(t.unknown2);
                gb.WriteByte(t.unknown3);
            }

            gb.WriteByte((byte)m.signs.Length);
            foreach (MapLoader.Sign s in m.signs)
            {
                gb.WriteByte(s.y);
                gb.WriteByte(s.x);
                gb.WriteByte(s.direction);
                gb.WriteByte(s.scriptp1);
                gb.WriteByte(s.scriptp2);
            }

            gb.WriteByte((byte)m.people.Length);
            foreach (MapLoader.Person p in m.people)
            {
                gb.WriteByte(p.picture);
                gb.WriteByte(p.y);
                gb.WriteByte(p.x);
                gb.WriteByte(p.movement1);
                gb.WriteByte(p.movement2);
                gb.WriteByte(p.unknown1);
                gb.WriteByte(p.unknown2);
                gb.WriteByte(p.palettetype);
                gb.WriteByte(p.item);
                gb.WriteByte(p.scriptp1);
                gb.WriteByte(p.scriptp2);
                gb.WriteByte(p.unknown3);
                gb.WriteByte(p.unknown4);
            }
        }
	public void saveMapHeader(Map m)
	{
            #region First Header
		// Primary header order is second-header bank, tileset, mapType, second-header pointer,
		// area, music; repointSecondHeader relies on this order when it patches the pointer.
		gb.BufferLocation = m.primaryHeaderLocation;
		gb.WriteByte(m.secondHeaderBank);
		gb.WriteByte(m.tileset);
		gb.WriteByte(m.mapType);
		gb.WriteBytes(gb.Get2BytePointer(m.secondHeaderLocation));
		gb.WriteByte(m.area);
		gb.WriteByte(m.music);
                #endregion
            #region Second Header
		gb.BufferLocation = m.secondHeaderLocation;
		gb.WriteByte(m.border);
		gb.WriteByte(m.height);
		gb.WriteByte(m.width);
		// The tile data's bank is derived from its offset rather than stored: 0x52340 / 0x4000
		// gives 0x14.
		gb.WriteByte((byte)(m.tileDataLocation / 0x4000));
		gb.WriteBytes(gb.Get2BytePointer(m.tileDataLocation));
		gb.WriteByte(m.etBank);
		gb.WriteBytes(gb.Get2BytePointer(m.scriptLocation));
		gb.WriteBytes(gb.Get2BytePointer(m.eventLocation));
            #endregion
            #region Connections
		// Connection blocks follow in the fixed order up (0x8), down (0x4), left (0x2) and right
		// (0x1), one per set bit. The pointers in each block are written back as stored, not
		// recomputed from the map.
		gb.WriteByte(m.connectionType);
		if ((m.connectionType & 0x8) != 0)
		{
			Connection conn = m.connectionUp;
			gb.WriteByte(conn.bank);
			gb.WriteByte(conn.number);
			gb.WriteBytes(conn.tileDataPointer);
			gb.WriteBytes(conn.memoryOtherPointer);
			gb.WriteBytes(new byte[] { conn.height, conn.width });
			gb.WriteByte(conn.yOffset);
			gb.WriteByte(conn.xOffset);
			gb.WriteBytes(conn.memoryCurrentPointer);
		}
		if ((m.connectionType & 0x4) != 0)
		{
			Connection conn = m.connectionDown;
			gb.WriteByte(conn.bank);
			gb.WriteByte(conn.number);
			gb.WriteBytes(conn.tileDataPointer);
			gb.WriteBytes(conn.memoryOtherPointer);
			gb.WriteBytes(new byte[] { conn.height, conn.width });
			gb.WriteByte(conn.yOffset);
			gb.WriteByte(conn.xOffset);
			gb.WriteBytes(conn.memoryCurrentPointer);
		}
		if ((m.connectionType & 0x2) != 0)
		{
			Connection conn = m.connectionLeft;
			gb.WriteByte(conn.bank);
			gb.WriteByte(conn.number);
			gb.WriteBytes(conn.tileDataPointer);
			gb.WriteBytes(conn.memoryOtherPointer);
			gb.WriteBytes(new byte[] { conn.height, conn.width });
			gb.WriteByte(conn.yOffset);
			gb.WriteByte(conn.xOffset);
			gb.WriteBytes(conn.memoryCurrentPointer);
		}
		if ((m.connectionType & 0x1) != 0)
		{
			Connection conn = m.connectionRight;
			gb.WriteByte(conn.bank);
			gb.WriteByte(conn.number);
			gb.WriteBytes(conn.tileDataPointer);
			gb.WriteBytes(conn.memoryOtherPointer);
			gb.WriteBytes(new byte[] { conn.height, conn.width });
			gb.WriteByte(conn.yOffset);
			gb.WriteByte(conn.xOffset);
			gb.WriteBytes(conn.memoryCurrentPointer);
		}
                #endregion
	}

        /// <summary>
        /// Direction patterns for up, down, left and right. Only right depends on the map (byte 2 =
        /// width - 3). For example, type 11 gives up, left and right for index 0, 1 and 2.
        /// Unlisted combinations return null.
        /// </summary>
        private byte[] getCDMBytes(int type, int index, Map m)
        {
            byte[] right, left, up, down;

            right = new byte[] { 0x65, 0xC7, 0x00, 0xC7 };
            right[2] = (byte)(m.width - 3);
            left = new byte[] { 0x03, 0xC7, 0x00, 0xC9 };
            up = new byte[] { 0x08, 0xC7, 0x21, 0xC8 };
            down = new byte[] { 0x2A, 0xC9, 0x11, 0xC7 };

            // index counts among the set directions in the order up, down, left, right, the same
            // order in which saveMapHeader writes the blocks. An index past the set count, or a
            // type of 0 or above 15, ends in null.
            switch (type)
            {
                case 1:
                    return right;
                case 2:
                    return left;
                case 3:
                    {
                        if (index == 0)
                            return left;
                        if (index == 1)
                            return right;
                    } break;
                case 4:
                    return down;
                case 5:
                    {
                        if (index == 0)
                            return down;
                        if (index == 1)
                            return right;
                    } break;
                case 6:
                    {
                        if (index == 0)
                            return down;
                        if (index == 1)
                            return left;
                    } break;
                case 7:
                    {
                        if (index == 0)
                            return down;
                        if (index == 1)
                            return left;
                        if (index == 2)
                            return right;
                    } break;
                case 8:
                    return up;
                case 9:
                    {
                        if (index == 0)
                            return up;
                        if (index == 1)
                            return right;
                    } break;
                case 10:
                    {
                        if (index == 0)
                            return up;
                        if (index == 1)
                            return left;
                    } break;
                case 11:
                    {
                        if (index == 0)
                            return up;
                        if (index == 1)
                            return left;
                        if (index == 2)
                            return right;
                    } break;
                case 12:
                    {
                        if (index == 0)
                            return up;
                        if (index == 1)
                            return down;
                    } break;
                case 13:
                    {
                        if (index == 0)
                            return up;
                        if (index == 1)
                            return down;
                        if (index == 2)
                            return right;
                    } break;
                case 14:
                    {
                        if (index == 0)
                            return up;
                        if (index == 1)
                            return down;
                        if (index == 2)
                            return left;
                    } break;
                case 15:
                    {
                        if (index == 0)
                            return up;
                        if (index == 1)
                            return down;
                        if (index == 2)
                            return left;
                        if (index == 3)
                            return right;
                    } break;
            }
            return null;
        }
	public void saveTileData(Map m)
	{
		// There is no size check: width × height bytes are written at tileDataLocation, so after a
		// resize repointLevelData has to run first to give the data room.
		gb.BufferLocation = m.tileDataLocation;
		for (int i = 0; i < m.height; i++)
		{
			for (int j = 0; j < m.width; j++)
				gb.WriteByte(m.tileData[j, i]);
		}
	}
	/// <summary>
	/// Scans forward from 0x8000 for amount consecutive zero bytes; any non-zero byte restarts the
	/// count. Example: for 3 bytes with data 05 00 00 00 at 0x8000, the loop stops at
	/// BufferLocation 0x8004 with count 3 and returns 0x8001. Nothing is reserved, so two searches
	/// without a write between them return the same place.
	/// </summary>
	public int findFreeSpace(int amount)
	{
		int count = 0;
		gb.BufferLocation = 0x8000;
		while(count < amount)
		{
                    // Returns -1 on reaching the last byte of the buffer, which is itself never
                    // read.
                    if (gb.BufferLocation == gb.Buffer.Length - 1)
                        return -1;

			byte b = gb.ReadByte();
			if (b != 0)
				count = 0;
			else count++;
		}

		return gb.BufferLocation - count;
	}
	public int findFreeSpace(int amount, byte bank)
	{
		int count = 0;
                // The same search, limited to one 0x4000-byte bank starting at bank × 0x4000; it
                // gives up on reaching the bank's last byte.
                gb.BufferLocation = bank * 0x4000;
                while (count < amount)
                {
                    if (gb.BufferLocation == gb.Buffer.Length - 1 || gb.BufferLocation == bank * 0x4000 + 0x3FFF)
                        return -1;

                    byte b = gb.ReadByte();
                    if (b != 0)
                        count = 0;
                    else count++;
                }

		return gb.BufferLocation - count;
	}
    }
}
