using Xunit;

namespace JohtoMap.Tests
{
    /// <summary>
    /// The moves take a free run that holds all that is then written: a shorter zero run at
    /// 0x96000 comes first, and the bytes after it stay as they were. A tileset without a water
    /// palette still gets its collision written.
    /// </summary>
    public class MapSaverTests
    {
        private const int ShortRun = 0x96000;

        private static Map load(byte[] rom, int number, out MapSaver saver)
        {
            GBHL.GBFile gb = new GBHL.GBFile(rom);
            MapLoader loader = new MapLoader(gb);
            loader.loadMaps();
            saver = new MapSaver(gb);
            return loader.maps[0][number];
        }

        [Fact]
        public void SecondHeaderMoveReservesTwelveBytesForEachConnection()
        {
            byte[] rom = TestRom.Build();
            System.Array.Clear(rom, ShortRun, 13);
            MapSaver saver;
            Map m = load(rom, 1, out saver);

            m.connectionType = 0x1;
            saver.repointSecondHeader(ref m, 0);
            saver.saveMapHeader(m);

            Assert.Equal(TestRom.Free, m.secondHeaderLocation);
            Assert.Equal(0xFF, rom[ShortRun + 13]);
        }

        [Fact]
        public void EventMoveReservesTheFillerAndTheFourCounts()
        {
            byte[] rom = TestRom.Build();
            // One warp and two people: 5 + 26 bytes of entries, plus the 6 bytes before them.
            System.Array.Clear(rom, ShortRun, 31 + 4);
            MapSaver saver;
            Map m = load(rom, 0, out saver);

            saver.repointEvents(ref m, 2, 1, 0, 0);

            Assert.Equal(TestRom.Free, m.eventLocation);
            Assert.Equal(new byte[] { 0xFF, 0xFF }, new[] { rom[ShortRun + 35], rom[ShortRun + 36] });
        }

        [Fact]
        public void TilesetWithoutWaterPaletteKeepsItsCollisionEdit()
        {
            byte[] rom = TestRom.Build();
            GBHL.GBFile gb = new GBHL.GBFile(rom);
            TilesetLoader t = new TilesetLoader(gb, 5);
            t.collisionData[0] = 0x12;

            new MapSaver(gb).saveTileset(t);

            Assert.Equal(0x12, rom[t.collisionLocation]);
        }
    }
}
