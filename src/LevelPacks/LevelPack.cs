/*
 * Holds a level pack's identity, purchase flag and ordered levels. The current level is tracked by
 * its index in Levels, not by the level's own Id.
 */
using System;
using System.Collections.Generic;

namespace com.prilador.zentunnellite.LevelPacks
{
    public class LevelPack
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Purchased { get; set; }

        public int CurentLevelId { get; set; }
        public Level CurentLevel
        {
            get
            {
                // An index outside Levels throws ArgumentOutOfRangeException.
                return Levels[CurentLevelId];
            }
        }

        public List<Level> Levels { get; set; }

        /// <summary>
        /// Stores the position of the first level whose Id matches. Returns false and leaves the
        /// index unchanged when no level matches.
        /// </summary>
        public bool MakeLevelCurent(int id)
        {
            for (int i = 0; i < Levels.Count; i++)
            {
                var level = Levels[i];
                if (level.Id.Equals(id))
                {
                    CurentLevelId = i;
                    return true;
                }
            }

            return false;
        }
    }

}
