using System.Collections.Generic;

namespace JohtoMap
{
    /// <summary>
    /// Reads the two grass tables at the addresses saveWildPokemon writes. A set is bank (map
    /// group), map (number), the morning, day and night rates, then 7 level/species pairs for
    /// each time of day. A bank byte 0xFF ends a table.
    /// </summary>
    public class WildPokemonLoader
    {
        public class Pokemon
        {
            public byte level, id;
        }
        public class PokemonSet
        {
            public byte bank, map, morningFreq, dayFreq, nightFreq;
            public Pokemon[] morningPokemon, dayPokemon, nightPokemon;
        }

        public List<PokemonSet> grass1;
        public List<PokemonSet> grass2;

        private GBHL.GBFile gb;

        public WildPokemonLoader(GBHL.GBFile g)
        {
            gb = g;
            grass1 = loadTable(0x2C7D4);
            grass2 = loadTable(0x2AC2F);
        }
        private List<PokemonSet> loadTable(int location)
        {
            List<PokemonSet> sets = new List<PokemonSet>();
            gb.BufferLocation = location;
            while (gb.Buffer[gb.BufferLocation] != 0xFF)
            {
                PokemonSet s = new PokemonSet();
                s.bank = gb.ReadByte();
                s.map = gb.ReadByte();
                s.morningFreq = gb.ReadByte();
                s.dayFreq = gb.ReadByte();
                s.nightFreq = gb.ReadByte();
                s.morningPokemon = loadPokemon();
                s.dayPokemon = loadPokemon();
                s.nightPokemon = loadPokemon();
                sets.Add(s);
            }
            return sets;
        }
        private Pokemon[] loadPokemon()
        {
            Pokemon[] list = new Pokemon[7];
            for (int i = 0; i < 7; i++)
            {
                list[i] = new Pokemon();
                list[i].level = gb.ReadByte();
                list[i].id = gb.ReadByte();
            }
            return list;
        }
    }
}
