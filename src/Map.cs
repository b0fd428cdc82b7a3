namespace JohtoMap
{
    /// <summary>
    /// One map as MapLoader reads it and MapSaver writes it: the primary header, the second
    /// header with its four connections, the blocks and the events.
    /// </summary>
    public class Map
    {
        public int primaryHeaderLocation;
        public byte secondHeaderBank;
        public byte tileset;
        public byte mapType;
        public int secondHeaderLocation;
        public byte area;
        public byte music;

        public byte border;
        public byte height;
        public byte width;
        public int tileDataLocation;
        public byte etBank;
        public int scriptLocation;
        public int eventLocation;
        public byte connectionType;
        public Connection connectionUp, connectionDown, connectionLeft, connectionRight;

        /// <summary>
        /// Blocks by [x, y].
        /// </summary>
        public byte[,] tileData;

        public MapLoader.Warp[] warps;
        public MapLoader.Trigger[] triggers;
        public MapLoader.Sign[] signs;
        public MapLoader.Person[] people;
    }

    /// <summary>
    /// A 12-byte connection block of the second header. Unused directions hold zeros.
    /// </summary>
    public class Connection
    {
        public byte bank;
        public byte number;
        public byte[] tileDataPointer = new byte[2];
        public byte[] memoryOtherPointer = new byte[2];
        public byte height;
        public byte width;
        public byte yOffset;
        public byte xOffset;
        public byte[] memoryCurrentPointer = new byte[2];
    }
}
