/*
 * Builds a fixed in-memory catalog of five level packs with eight tunnel levels each, and tracks
 * which pack and level are current. The static constructor fills LevelPacks in source order.
 * Meanwhile two private counters hand out pack ids 0–4 and level ids 0–39, and level ids keep
 * counting across packs instead of restarting. GetLevel searches the catalog by id, and
 * MakeLevelCurent asks each pack in turn to select an id, then records the index of the pack that
 * accepts it. MakeNextLevelCurent steps to id + 1 and falls back to id 0, while CurentLevelPackId
 * ties CurentLevelPack and CurentLevel together.
 */
using System.Collections.Generic;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;

namespace com.prilador.zentunnellite.LevelPacks
{
    /// <summary>
    /// Being static, the catalog and the current selection exist once and are shared by every
    /// caller in the program. The first access to any static member triggers the static
    /// constructor, so LevelPacks is filled before CurentLevelPack, GetLevel or MakeLevelCurent
    /// read it. If that constructor threw, the runtime would report a TypeInitializationException,
    /// and later uses of the class would fail the same way.
    /// </summary>
    public static class LevelManager
    {

        /// <summary>
        /// Level id counter. Its initializer runs before the static constructor body, so the first
        /// level created, Training "01", gets id 0. Each GetNextLevelId call returns the current
        /// value and then increments it, so after construction this holds 40, one past the last id
        /// handed out. Ids depend only on the order in which levels are written below. Inserting or
        /// removing a level shifts the id of every level after it, and any id kept elsewhere would
        /// then point at a different level.
        /// </summary>
        private static int _nextId = 0;

        /// <summary>
        /// Pack id counter, working like _nextId but kept apart, so pack ids count 0, 1, 2 … on
        /// their own instead of sharing numbers with levels. After construction it holds 5. Packs
        /// are created and added in list order, so each pack's Id equals its index in LevelPacks.
        /// Inserting a pack anywhere but the end shifts both the ids and the indices of the packs
        /// after it.
        /// </summary>
        private static int _nextPackId = 0;

        /// <summary>
        /// Index into LevelPacks, not a value compared with LevelPack.Id, though the two coincide
        /// while pack ids start at 0 and follow list order. It starts at the int default of 0,
        /// which selects Training, until MakeLevelCurent stores another index. The setter is public
        /// and does no range check here. A value outside 0 to LevelPacks.Count - 1 stored by a
        /// caller only shows up later, when CurentLevelPack or CurentLevel is read.
        /// </summary>
        public static int CurentLevelPackId { get; set; }
        /// <summary>
        /// Resolves the current pack on every read instead of caching a reference. It therefore
        /// always matches the latest CurentLevelPackId, whether MakeLevelCurent or a direct setter
        /// call changed it.
        /// </summary>
        public static LevelPack CurentLevelPack {
            // Computed each time; no backing field exists, so there is nothing to keep in sync
            // with the index.
            get
            {
                // Uses the List indexer, so with five packs CurentLevelPackId must be 0–4. A
                // negative value, or 5 and above, throws ArgumentOutOfRangeException here, and
                // CurentLevel throws with it. Example: once MakeLevelCurent stores index 2, this
                // returns the pack named "The Windy Road", whose levels carry ids 16–23.
                return LevelPacks[CurentLevelPackId];
            }
        }

        /// <summary>
        /// Filled once by the static constructor. The private setter stops outside code from
        /// assigning a different list, but the list object itself is handed out, so changes made
        /// through it are seen by every reader. Order matters: a pack's position doubles as its
        /// CurentLevelPackId value. It also sets the order in which GetLevel and MakeLevelCurent
        /// scan packs, and so decides which match is found first.
        /// </summary>
        public static List<LevelPack> LevelPacks { get; private set; }

        /// <summary>
        /// Runs once, before the first use of any static member. Every id comes from the counters
        /// as the nested initializers are evaluated in written order. A pack's Id is assigned
        /// before its Levels list is built, and levels are added one after another. So the first
        /// pack takes level ids 0–7, the second 8–15, the third 16–23, the fourth 24–31 and the
        /// fifth 32–39. The constructor reads no saved data, so every run rebuilds the same catalog
        /// with the same ids.
        /// </summary>
        static LevelManager()
        {
            // Collection initializer: each LevelPack is constructed, gets its properties in the
            // written order, and is then added to the list, so list index, pack Id and display
            // order agree. Purchased is set to true for the first two packs and to
            // !WorldData.DemoVersion for the other three. DemoVersion is read here once, during
            // type initialization, so those three packs start out purchased only if the flag was
            // false at that moment.
            LevelPacks = new List<LevelPack>
            {
                new LevelPack
                       {
                           // First pack, at index 0 with Id 0. It is current by default because
                           // CurentLevelPackId starts at 0, and its eight levels get ids 0–7. Its
                           // levels use four or five tunnel sections, the fewest in the catalog.
                           // Segment bot chance is zero except in "05" (.5) and "08" (.3). Segment
                           // wall chance ranges from 0 in "01" to .5 in "06" and "07". Its two
                           // wall textures swap places from one level to the next.
                           Name = "Training",
                           Id = GetNextLevelPackId (),
                           Purchased = true,
                           Levels = new List<Level>
                                        {
                                            new Level
                                                {
                                                    // Each Level fixes all of its settings in place.
                                                    // Name is a two-digit label that repeats in every
                                                    // pack, so only Id tells levels apart. The three par
                                                    // times are ordered Gold < Silver < Bronze, and that
                                                    // order holds in all forty levels, for example 26,
                                                    // 28 and 31 here. Every chance value is written
                                                    // between 0 and 1. DoorOpenSpeed is .025 in every
                                                    // level except Training "07", which uses .05. This
                                                    // level receives Id 0, the id MakeNextLevelCurent
                                                    // falls back to.
                                                    Name = "01",
                                                    Id = GetNextLevelId (),
                                                    ShortDescription = "The Trench",
                                                    ParTimeGold = 26f,
                                                    ParTimeSilver = 28f,
                                                    ParTimeBronze = 31f,
                                                    TunnelSectionsPerLevel = 4,
                                                    DoorOpenSpeed = .025f,
                                                    SegmentCount = 8,
                                                    SegmentLength = 15f,
                                                    SegmentVariation = 3f,
                                                    SegmentUpDownVariation = 0f,
                                                    SegmentWallChance = 0f,
                                                    SegmentBotChance = 0f,
                                                    BotOneChance = 1f,
                                                    BotTwoChance = 1f,
                                                    SegmentElseSlidingChance = 0f,
                                                    WallTextureId = TextureId.UrbancamoGray,
                                                    WallTexture2Id = TextureId.UrbancamoGrayGreen,
                                                },
                                            new Level
                                                {
                                                    Name = "02",
                                                    Id = GetNextLevelId (),
                                                    ShortDescription = "Twisted",
                                                    ParTimeGold = 56f,
                                                    ParTimeSilver = 61f,
                                                    ParTimeBronze = 67f,
                                                    TunnelSectionsPerLevel = 5,
                                                    DoorOpenSpeed = .025f,
                                                    SegmentCount = 15,
                                                    SegmentLength = 15f,
                                                    SegmentVariation = 3f,
                                                    SegmentUpDownVariation = 0f,
                                                    SegmentWallChance = 0.2f,
                                                    SegmentBotChance = 0f,
                                                    BotOneChance = 1f,
                                                    BotTwoChance = 1f,
                                                    SegmentElseSlidingChance = 0f,
                                                    WallTextureId = TextureId.UrbancamoGrayGreen,
                                                    WallTexture2Id = TextureId.UrbancamoGray,
                                                },
                                            new Level
                                                {
                                                    Name = "03",
                                                    Id = GetNextLevelId (),
                                                    ShortDescription = "Back and Forth",
                                                    ParTimeGold = 52f,
                                                    ParTimeSilver = 57f,
                                                    ParTimeBronze = 62f,
                                                    TunnelSectionsPerLevel = 5,
                                                    DoorOpenSpeed = .025f,
                                                    SegmentCount = 15,
                                                    SegmentLength = 15f,
                                                    SegmentVariation = 5f,
                                                    SegmentUpDownVariation = 1f,
                                                    SegmentWallChance = .3f,
                                                    SegmentBotChance = 0f,
                                                    BotOneChance = 1f,
                                                    BotTwoChance = 1f,
                                                    SegmentElseSlidingChance = 0f,
                                                    WallTextureId = TextureId.UrbancamoGray,
                                                    WallTexture2Id = TextureId.UrbancamoGrayGreen,
                                                },
                                            new Level
                                                {
                                                    Name = "04",
                                                    Id = GetNextLevelId (),
                                                    ShortDescription = "The Long Way",
                                                    ParTimeGold = 56f,
                                                    ParTimeSilver = 61f,
                                                    ParTimeBronze = 67f,
                                                    TunnelSectionsPerLevel = 5,
                                                    DoorOpenSpeed = .025f,
                                                    SegmentCount = 15,
                                                    SegmentLength = 15f,
                                                    SegmentVariation = 5f,
                                                    SegmentUpDownVariation = 2.5f,
                                                    SegmentWallChance = .3f,
                                                    SegmentBotChance = 0f,
                                                    BotOneChance = 1f,
                                                    BotTwoChance = 1f,
                                                    SegmentElseSlidingChance = 0f,
                                                    WallTextureId = TextureId.UrbancamoGrayGreen,
                                                    WallTexture2Id = TextureId.UrbancamoGray,
                                                },
                                            new Level
                                                {
                                                    Name = "05",
                                                    Id = GetNextLevelId (),
                                                    ShortDescription = "Dead Simple",
                                                    ParTimeGold = 49f,
                                                    ParTimeSilver = 54f,
                                                    ParTimeBronze = 58f,
                                                    TunnelSectionsPerLevel = 5,
                                                    DoorOpenSpeed = .025f,
                                                    SegmentCount = 13,
                                                    SegmentLength = 15f,
                                                    SegmentVariation = 3f,
                                                    SegmentUpDownVariation = 1f,
                                                    SegmentWallChance = .33f,
                                                    SegmentBotChance = .5f,
                                                    BotOneChance = 1f,
                                                    BotTwoChance = 1f,
                                                    SegmentElseSlidingChance = 0f,
                                                    WallTextureId = TextureId.UrbancamoGray,
                                                    WallTexture2Id = TextureId.UrbancamoGrayGreen,
                                                },
                                            new Level
                                                {
                                                    Name = "06",
                                                    Id = GetNextLevelId (),
                                                    ShortDescription = "Gotcha",
                                                    ParTimeGold = 45f,
                                                    ParTimeSilver = 49f,
                                                    ParTimeBronze = 53f,
                                                    TunnelSectionsPerLevel = 5,
                                                    DoorOpenSpeed = .025f,
                                                    SegmentCount = 13,
                                                    SegmentLength = 15f,
                                                    SegmentVariation = 3f,
                                                    SegmentUpDownVariation = 1f,
                                                    SegmentWallChance = .5f,
                                                    SegmentBotChance = 0f,
                                                    BotOneChance = 1f,
                                                    BotTwoChance = 1f,
                                                    SegmentElseSlidingChance = .5f,
                                                    WallTextureId = TextureId.UrbancamoGrayGreen,
                                                    WallTexture2Id = TextureId.UrbancamoGray,
                                                },
                                            new Level
                                                {
                                                    Name = "07",
                                                    Id = GetNextLevelId (),
                                                    ShortDescription = "The Crusher",
                                                    ParTimeGold = 54f,
                                                    ParTimeSilver = 60f,
                                                    ParTimeBronze = 65f,
                                                    TunnelSectionsPerLevel = 5,
                                                    DoorOpenSpeed = .05f,
                                                    SegmentCount = 13,
                                                    SegmentLength = 15f,
                                                    SegmentVariation = 3f,
                                                    SegmentUpDownVariation = 1f,
                                                    SegmentWallChance = .5f,
                                                    SegmentBotChance = 0f,
                                                    BotOneChance = 1f,
                                                    BotTwoChance = 1f,
                                                    SegmentElseSlidingChance = .75f,
                                                    WallTextureId = TextureId.UrbancamoGray,
                                                    WallTexture2Id = TextureId.UrbancamoGrayGreen,
                                                },
                                            new Level
                                                {
                                                    Name = "08",
                                                    Id = GetNextLevelId (),
                                                    ShortDescription = "Up Down",
                                                    ParTimeGold = 50f,
                                                    ParTimeSilver = 55f,
                                                    ParTimeBronze = 60f,
                                                    TunnelSectionsPerLevel = 5,
                                                    DoorOpenSpeed = .025f,
                                                    SegmentCount = 13,
                                                    SegmentLength = 15f,
                                                    SegmentVariation = 3f,
                                                    SegmentUpDownVariation = 3f,
                                                    SegmentWallChance = .3f,
                                                    SegmentBotChance = .3f,
                                                    BotOneChance = 1f,
                                                    BotTwoChance = 1f,
                                                    SegmentElseSlidingChance = .5f,
                                                    WallTextureId = TextureId.UrbancamoGrayGreen,
                                                    WallTexture2Id = TextureId.UrbancamoGray,
                                                },
                                        }
                       },
                new LevelPack
                        {
                            Name = "The Escape",
                            Id = GetNextLevelPackId (),
                            Purchased = true,
                            Levels = new List<Level>
                                         {
                                             new Level
                                                 {
                                                     // Second pack, "The Escape", at index and Id 1, with
                                                     // level ids 8–15. Like Training, it is marked
                                                     // purchased regardless of DemoVersion. Its levels
                                                     // use 6–8 tunnel sections, and from "02" on
                                                     // BotOneChance is below 1, falling to .3 in "08". As
                                                     // in Training, its two wall textures swap places on
                                                     // every level. Level "04" stands apart, with
                                                     // SegmentBotChance 1, BotOneChance 0 and
                                                     // SegmentWallChance .01. The "04" of each later pack
                                                     // follows the same pattern: bot chance 1 and wall
                                                     // chance .05 or less.
                                                     Name = "01",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Entryway",
                                                     ParTimeGold = 70f,
                                                     ParTimeSilver = 77f,
                                                     ParTimeBronze = 84f,
                                                     TunnelSectionsPerLevel = 8,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 13,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = .3f,
                                                     SegmentWallChance = .34f,
                                                     SegmentBotChance = .31f,
                                                     BotOneChance = 1f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = 0f,
                                                     WallTextureId = TextureId.TileBigSquarePurple,
                                                     WallTexture2Id = TextureId.IcePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "02",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Haste",
                                                     ParTimeGold = 73f,
                                                     ParTimeSilver = 81f,
                                                     ParTimeBronze = 88f,
                                                     TunnelSectionsPerLevel = 8,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 12,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.7f,
                                                     SegmentWallChance = .35f,
                                                     SegmentBotChance = .47f,
                                                     BotOneChance = .69f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = .12f,
                                                     WallTextureId = TextureId.IcePurple,
                                                     WallTexture2Id = TextureId.TileBigSquarePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "03",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "The Cavern",
                                                     ParTimeGold = 74f,
                                                     ParTimeSilver = 82f,
                                                     ParTimeBronze = 89f,
                                                     TunnelSectionsPerLevel = 8,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 13,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 3f,
                                                     SegmentWallChance = .38f,
                                                     SegmentBotChance = .56f,
                                                     BotOneChance = .55f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = 0f,
                                                     WallTextureId = TextureId.TileBigSquarePurple,
                                                     WallTexture2Id = TextureId.IcePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "04",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "The Chunnel",
                                                     ParTimeGold = 60f,
                                                     ParTimeSilver = 66f,
                                                     ParTimeBronze = 72f,
                                                     TunnelSectionsPerLevel = 6,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 16,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.7f,
                                                     SegmentWallChance = .01f,
                                                     SegmentBotChance = 1f,
                                                     BotOneChance = 0f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = 0f,
                                                     WallTextureId = TextureId.IcePurple,
                                                     WallTexture2Id = TextureId.TileBigSquarePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "05",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "The Hammer",
                                                     ParTimeGold = 77f,
                                                     ParTimeSilver = 85f,
                                                     ParTimeBronze = 93f,
                                                     TunnelSectionsPerLevel = 7,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 18,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.5f,
                                                     SegmentWallChance = .27f,
                                                     SegmentBotChance = .59f,
                                                     BotOneChance = .5f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = .96f,
                                                     WallTextureId = TextureId.TileBigSquarePurple,
                                                     WallTexture2Id = TextureId.IcePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "06",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "The Knife",
                                                     ParTimeGold = 66f,
                                                     ParTimeSilver = 73f,
                                                     ParTimeBronze = 80f,
                                                     TunnelSectionsPerLevel = 8,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 13,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1f,
                                                     SegmentWallChance = .17f,
                                                     SegmentBotChance = .8f,
                                                     BotOneChance = .5f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = .31f,
                                                     WallTextureId = TextureId.IcePurple,
                                                     WallTexture2Id = TextureId.TileBigSquarePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "07",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Limbo",
                                                     ParTimeGold = 77f,
                                                     ParTimeSilver = 85f,
                                                     ParTimeBronze = 93f,
                                                     TunnelSectionsPerLevel = 7,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 18,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 3.1f,
                                                     SegmentWallChance = .17f,
                                                     SegmentBotChance = .7f,
                                                     BotOneChance = .4f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = .71f,
                                                     WallTextureId = TextureId.TileBigSquarePurple,
                                                     WallTexture2Id = TextureId.IcePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "08",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Stronghold",
                                                     ParTimeGold = 76f,
                                                     ParTimeSilver = 84f,
                                                     ParTimeBronze = 92f,
                                                     TunnelSectionsPerLevel = 6,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 18,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.5f,
                                                     SegmentWallChance = .6f,
                                                     SegmentBotChance = .1f,
                                                     BotOneChance = .3f,
                                                     BotTwoChance = .75f,
                                                     SegmentElseSlidingChance = 1f,
                                                     WallTextureId = TextureId.IcePurple,
                                                     WallTexture2Id = TextureId.TileBigSquarePurple
                                                 },
                                         }
                        },
                new LevelPack
                        {
                            Name = "The Windy Road",
                            Id = GetNextLevelPackId (),
                            Purchased = !WorldData.DemoVersion,
                            Levels = new List<Level>
                                         {
                                             new Level
                                                 {
                                                     // Third pack, "The Windy Road", at index and Id 2,
                                                     // with level ids 16–23; for example, GetLevel(17)
                                                     // returns its "02", "Serenity". It is the first pack
                                                     // whose Purchased flag follows DemoVersion.
                                                     // SegmentVariation is 6 in every level, where most
                                                     // other levels use 3. SegmentUpDownVariation reaches
                                                     // 6.3 in "07", the largest value in the catalog.
                                                     // Unlike the first two packs, every level keeps
                                                     // UrbancamoBlue as WallTextureId and TileSquareBlue
                                                     // as WallTexture2Id.
                                                     Name = "01",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Nirvana",
                                                     ParTimeGold = 78f,
                                                     ParTimeSilver = 86f,
                                                     ParTimeBronze = 94f,
                                                     TunnelSectionsPerLevel = 8,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 14,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 6f,
                                                     SegmentUpDownVariation = .58f,
                                                     SegmentWallChance = .28f,
                                                     SegmentBotChance = .38f,
                                                     BotOneChance = 1f,
                                                     BotTwoChance = 0f,
                                                     SegmentElseSlidingChance = 0f,
                                                     WallTextureId = TextureId.UrbancamoBlue,
                                                     WallTexture2Id = TextureId.TileSquareBlue
                                                 },
                                             new Level
                                                 {
                                                     Name = "02",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Serenity",
                                                     ParTimeGold = 72f,
                                                     ParTimeSilver = 80f,
                                                     ParTimeBronze = 87f,
                                                     TunnelSectionsPerLevel = 8,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 11,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 6f,
                                                     SegmentUpDownVariation = 3.45f,
                                                     SegmentWallChance = .37f,
                                                     SegmentBotChance = .51f,
                                                     BotOneChance = .76f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = .22f,
                                                     WallTextureId = TextureId.UrbancamoBlue,
                                                     WallTexture2Id = TextureId.TileSquareBlue
                                                 },
                                             new Level
                                                 {
                                                     Name = "03",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Anomaly",
                                                     ParTimeGold = 79f,
                                                     ParTimeSilver = 87f,
                                                     ParTimeBronze = 95f,
                                                     TunnelSectionsPerLevel = 8,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 14,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 6f,
                                                     SegmentUpDownVariation = 6.28f,
                                                     SegmentWallChance = .36f,
                                                     SegmentBotChance = .62f,
                                                     BotOneChance = .45f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = .08f,
                                                     WallTextureId = TextureId.UrbancamoBlue,
                                                     WallTexture2Id = TextureId.TileSquareBlue
                                                 },
                                             new Level
                                                 {
                                                     Name = "04",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "The Viaduct",
                                                     ParTimeGold = 58f,
                                                     ParTimeSilver = 64f,
                                                     ParTimeBronze = 70f,
                                                     TunnelSectionsPerLevel = 6,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 15,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 6f,
                                                     SegmentUpDownVariation = 2.95f,
                                                     SegmentWallChance = .01f,
                                                     SegmentBotChance = 1f,
                                                     BotOneChance = 0f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = 0f,
                                                     WallTextureId = TextureId.UrbancamoBlue,
                                                     WallTexture2Id = TextureId.TileSquareBlue
                                                 },
                                             new Level
                                                 {
                                                     Name = "05",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Inferno",
                                                     ParTimeGold = 84f,
                                                     ParTimeSilver = 93f,
                                                     ParTimeBronze = 101f,
                                                     TunnelSectionsPerLevel = 7,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 18,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 6f,
                                                     SegmentUpDownVariation = 3.37f,
                                                     SegmentWallChance = .23f,
                                                     SegmentBotChance = .55f,
                                                     BotOneChance = .58f,
                                                     BotTwoChance = .97f,
                                                     SegmentElseSlidingChance = .99f,
                                                     WallTextureId = TextureId.UrbancamoBlue,
                                                     WallTexture2Id = TextureId.TileSquareBlue
                                                 },
                                             new Level
                                                 {
                                                     Name = "06",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Beach Head",
                                                     ParTimeGold = 74f,
                                                     ParTimeSilver = 82f,
                                                     ParTimeBronze = 89f,
                                                     TunnelSectionsPerLevel = 8,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 13,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 6f,
                                                     SegmentUpDownVariation = 1.94f,
                                                     SegmentWallChance = .22f,
                                                     SegmentBotChance = .86f,
                                                     BotOneChance = .5f,
                                                     BotTwoChance = .97f,
                                                     SegmentElseSlidingChance = .29f,
                                                     WallTextureId = TextureId.UrbancamoBlue,
                                                     WallTexture2Id = TextureId.TileSquareBlue
                                                 },
                                             new Level
                                                 {
                                                     Name = "07",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Blade Runner",
                                                     ParTimeGold = 82f,
                                                     ParTimeSilver = 91f,
                                                     ParTimeBronze = 99f,
                                                     TunnelSectionsPerLevel = 7,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 18,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 6f,
                                                     SegmentUpDownVariation = 6.3f,
                                                     SegmentWallChance = .25f,
                                                     SegmentBotChance = .67f,
                                                     BotOneChance = .44f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = .78f,
                                                     WallTextureId = TextureId.UrbancamoBlue,
                                                     WallTexture2Id = TextureId.TileSquareBlue
                                                 },
                                             new Level
                                                 {
                                                     Name = "08",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Insurmountable",
                                                     ParTimeGold = 85f,
                                                     ParTimeSilver = 94f,
                                                     ParTimeBronze = 102f,
                                                     TunnelSectionsPerLevel = 6,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 19,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 6f,
                                                     SegmentUpDownVariation = 2.73f,
                                                     SegmentWallChance = .5f,
                                                     SegmentBotChance = .8f,
                                                     BotOneChance = .44f,
                                                     BotTwoChance = .78f,
                                                     SegmentElseSlidingChance = 1f,
                                                     WallTextureId = TextureId.UrbancamoBlue,
                                                     WallTexture2Id = TextureId.TileSquareBlue
                                                 },
                                         }
                        },
                new LevelPack
                        {
                            Name = "The Ambush",
                            Id = GetNextLevelPackId (),
                            Purchased = !WorldData.DemoVersion,
                            Levels = new List<Level>
                                         {
                                             new Level
                                                 {
                                                     // Fourth pack, "The Ambush", at index and Id 3, with
                                                     // level ids 24–31; its Purchased flag also follows
                                                     // DemoVersion. Apart from its "04" at .05, its
                                                     // segment wall chances run from .36 up to .8 in
                                                     // "08", the highest wall chance anywhere in the
                                                     // catalog. BotTwoChance is below 1 in every level
                                                     // and is 0 in "01". All eight levels use TileRecBlue
                                                     // and TileRecGreen in the same order.
                                                     Name = "01",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Flight Path",
                                                     ParTimeGold = 86f,
                                                     ParTimeSilver = 95f,
                                                     ParTimeBronze = 104f,
                                                     TunnelSectionsPerLevel = 8,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 13,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = .65f,
                                                     SegmentWallChance = .65f,
                                                     SegmentBotChance = .48f,
                                                     BotOneChance = 1f,
                                                     BotTwoChance = 0f,
                                                     SegmentElseSlidingChance = 0f,
                                                     WallTextureId = TextureId.TileRecBlue,
                                                     WallTexture2Id = TextureId.TileRecGreen
                                                 },
                                             new Level
                                                 {
                                                     Name = "02",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Counterweight",
                                                     ParTimeGold = 82f,
                                                     ParTimeSilver = 91f,
                                                     ParTimeBronze = 99f,
                                                     TunnelSectionsPerLevel = 8,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 13,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 2.06f,
                                                     SegmentWallChance = .65f,
                                                     SegmentBotChance = .9f,
                                                     BotOneChance = .73f,
                                                     BotTwoChance = .54f,
                                                     SegmentElseSlidingChance = 0f,
                                                     WallTextureId = TextureId.TileRecBlue,
                                                     WallTexture2Id = TextureId.TileRecGreen
                                                 },
                                             new Level
                                                 {
                                                     Name = "03",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "The Hills",
                                                     ParTimeGold = 88f,
                                                     ParTimeSilver = 97f,
                                                     ParTimeBronze = 106f,
                                                     TunnelSectionsPerLevel = 8,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 14,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 2.77f,
                                                     SegmentWallChance = .75f,
                                                     SegmentBotChance = .9f,
                                                     BotOneChance = .6f,
                                                     BotTwoChance = .49f,
                                                     SegmentElseSlidingChance = .17f,
                                                     WallTextureId = TextureId.TileRecBlue,
                                                     WallTexture2Id = TextureId.TileRecGreen
                                                 },
                                             new Level
                                                 {
                                                     Name = "04",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "The Shaft",
                                                     ParTimeGold = 59f,
                                                     ParTimeSilver = 65f,
                                                     ParTimeBronze = 71f,
                                                     TunnelSectionsPerLevel = 6,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 16,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.27f,
                                                     SegmentWallChance = .05f,
                                                     SegmentBotChance = 1f,
                                                     BotOneChance = .04f,
                                                     BotTwoChance = .47f,
                                                     SegmentElseSlidingChance = .1f,
                                                     WallTextureId = TextureId.TileRecBlue,
                                                     WallTexture2Id = TextureId.TileRecGreen
                                                 },
                                             new Level
                                                 {
                                                     Name = "05",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Crossfire",
                                                     ParTimeGold = 90f,
                                                     ParTimeSilver = 99f,
                                                     ParTimeBronze = 108f,
                                                     TunnelSectionsPerLevel = 7,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 19,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.73f,
                                                     SegmentWallChance = .46f,
                                                     SegmentBotChance = .9f,
                                                     BotOneChance = .45f,
                                                     BotTwoChance = .52f,
                                                     SegmentElseSlidingChance = 1f,
                                                     WallTextureId = TextureId.TileRecBlue,
                                                     WallTexture2Id = TextureId.TileRecGreen
                                                 },
                                             new Level
                                                 {
                                                     Name = "06",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Spitfire",
                                                     ParTimeGold = 77f,
                                                     ParTimeSilver = 85f,
                                                     ParTimeBronze = 93f,
                                                     TunnelSectionsPerLevel = 8,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 14,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.3f,
                                                     SegmentWallChance = .36f,
                                                     SegmentBotChance = .9f,
                                                     BotOneChance = .45f,
                                                     BotTwoChance = .52f,
                                                     SegmentElseSlidingChance = 1f,
                                                     WallTextureId = TextureId.TileRecBlue,
                                                     WallTexture2Id = TextureId.TileRecGreen
                                                 },
                                             new Level
                                                 {
                                                     Name = "07",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Pandemonium",
                                                     ParTimeGold = 98f,
                                                     ParTimeSilver = 108f,
                                                     ParTimeBronze = 118f,
                                                     TunnelSectionsPerLevel = 7,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 18,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 2.9f,
                                                     SegmentWallChance = .42f,
                                                     SegmentBotChance = .9f,
                                                     BotOneChance = .28f,
                                                     BotTwoChance = .52f,
                                                     SegmentElseSlidingChance = .75f,
                                                     WallTextureId = TextureId.TileRecBlue,
                                                     WallTexture2Id = TextureId.TileRecGreen
                                                 },
                                             new Level
                                                 {
                                                     Name = "08",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "The Gantlet",
                                                     ParTimeGold = 69f,
                                                     ParTimeSilver = 76f,
                                                     ParTimeBronze = 83f,
                                                     TunnelSectionsPerLevel = 6,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 18,
                                                     SegmentLength = 15f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.89f,
                                                     SegmentWallChance = .8f,
                                                     SegmentBotChance = .32f,
                                                     BotOneChance = .4f,
                                                     BotTwoChance = .4f,
                                                     SegmentElseSlidingChance = .8f,
                                                     WallTextureId = TextureId.TileRecBlue,
                                                     WallTexture2Id = TextureId.TileRecGreen
                                                 },
                                         }
                        },
                new LevelPack
                        {
                            Name = "The Outskirts",
                            Id = GetNextLevelPackId (),
                            Purchased = !WorldData.DemoVersion,
                            Levels = new List<Level>
                                         {
                                             new Level
                                                 {
                                                     // Fifth and last pack, "The Outskirts", at index and
                                                     // Id 4, with level ids 32–39, gated by DemoVersion
                                                     // like the two before it. It is the only pack with
                                                     // SegmentLength 20 rather than 15. It also has the
                                                     // most tunnel sections, 9 to 12, and the largest par
                                                     // times, with Gold between 109 and 159. Its "08"
                                                     // holds id 39, the highest id, so after it
                                                     // MakeNextLevelCurent asks for 40. IceBlue and
                                                     // IcePurple are the textures in every level.
                                                     Name = "01",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "System Shock",
                                                     ParTimeGold = 117f,
                                                     ParTimeSilver = 129f,
                                                     ParTimeBronze = 141f,
                                                     TunnelSectionsPerLevel = 12,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 12,
                                                     SegmentLength = 20f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = .76f,
                                                     SegmentWallChance = .39f,
                                                     SegmentBotChance = .23f,
                                                     BotOneChance = .94f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = .13f,
                                                     WallTextureId = TextureId.IceBlue,
                                                     WallTexture2Id = TextureId.IcePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "02",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Deep Freeze",
                                                     ParTimeGold = 117f,
                                                     ParTimeSilver = 129f,
                                                     ParTimeBronze = 141f,
                                                     TunnelSectionsPerLevel = 12,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 12,
                                                     SegmentLength = 20f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.9f,
                                                     SegmentWallChance = .33f,
                                                     SegmentBotChance = .54f,
                                                     BotOneChance = .76f,
                                                     BotTwoChance = .97f,
                                                     SegmentElseSlidingChance = 0f,
                                                     WallTextureId = TextureId.IceBlue,
                                                     WallTexture2Id = TextureId.IcePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "03",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Descent",
                                                     ParTimeGold = 140f,
                                                     ParTimeSilver = 154f,
                                                     ParTimeBronze = 168f,
                                                     TunnelSectionsPerLevel = 12,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 14,
                                                     SegmentLength = 20f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 3.46f,
                                                     SegmentWallChance = .38f,
                                                     SegmentBotChance = .47f,
                                                     BotOneChance = .46f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = .19f,
                                                     WallTextureId = TextureId.IceBlue,
                                                     WallTexture2Id = TextureId.IcePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "04",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Focus Point",
                                                     ParTimeGold = 109f,
                                                     ParTimeSilver = 120f,
                                                     ParTimeBronze = 131f,
                                                     TunnelSectionsPerLevel = 9,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 15,
                                                     SegmentLength = 20f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.71f,
                                                     SegmentWallChance = .01f,
                                                     SegmentBotChance = 1f,
                                                     BotOneChance = .0f,
                                                     BotTwoChance = .96f,
                                                     SegmentElseSlidingChance = .14f,
                                                     WallTextureId = TextureId.IceBlue,
                                                     WallTexture2Id = TextureId.IcePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "05",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Conquest",
                                                     ParTimeGold = 157f,
                                                     ParTimeSilver = 173f,
                                                     ParTimeBronze = 189f,
                                                     TunnelSectionsPerLevel = 11,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 17,
                                                     SegmentLength = 20f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.39f,
                                                     SegmentWallChance = .29f,
                                                     SegmentBotChance = .52f,
                                                     BotOneChance = .39f,
                                                     BotTwoChance = .96f,
                                                     SegmentElseSlidingChance = 1f,
                                                     WallTextureId = TextureId.IceBlue,
                                                     WallTexture2Id = TextureId.IcePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "06",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Frantic",
                                                     ParTimeGold = 126f,
                                                     ParTimeSilver = 139f,
                                                     ParTimeBronze = 152f,
                                                     TunnelSectionsPerLevel = 12,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 13,
                                                     SegmentLength = 20f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.36f,
                                                     SegmentWallChance = .13f,
                                                     SegmentBotChance = .79f,
                                                     BotOneChance = .55f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = .44f,
                                                     WallTextureId = TextureId.IceBlue,
                                                     WallTexture2Id = TextureId.IcePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "07",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "Unsafe",
                                                     ParTimeGold = 159f,
                                                     ParTimeSilver = 175f,
                                                     ParTimeBronze = 191f,
                                                     TunnelSectionsPerLevel = 11,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 18,
                                                     SegmentLength = 20f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 3.15f,
                                                     SegmentWallChance = .11f,
                                                     SegmentBotChance = .69f,
                                                     BotOneChance = .27f,
                                                     BotTwoChance = 1f,
                                                     SegmentElseSlidingChance = .61f,
                                                     WallTextureId = TextureId.IceBlue,
                                                     WallTexture2Id = TextureId.IcePurple
                                                 },
                                             new Level
                                                 {
                                                     Name = "08",
                                                     Id = GetNextLevelId (),
                                                     ShortDescription = "The Citadel",
                                                     ParTimeGold = 125f,
                                                     ParTimeSilver = 138f,
                                                     ParTimeBronze = 150f,
                                                     TunnelSectionsPerLevel = 9,
                                                     DoorOpenSpeed = .025f,
                                                     SegmentCount = 17,
                                                     SegmentLength = 20f,
                                                     SegmentVariation = 3f,
                                                     SegmentUpDownVariation = 1.78f,
                                                     SegmentWallChance = .58f,
                                                     SegmentBotChance = .2f,
                                                     BotOneChance = .44f,
                                                     BotTwoChance = .75f,
                                                     SegmentElseSlidingChance = .95f,
                                                     WallTextureId = TextureId.IceBlue,
                                                     WallTexture2Id = TextureId.IcePurple
                                                 },
                                         }
                        },
            };
        }

        /// <summary>
        /// Finds a level by its global id with a linear scan, going through packs in list order and
        /// through each pack's levels in order. It returns the first Level whose Id matches. With
        /// 40 levels, a miss costs 40 comparisons. In the catalog as built, ids run 0–39, so an id
        /// such as -1 or 40 returns null, and callers have to check for null before use. Neither
        /// the current pack nor Purchased affects the result.
        /// </summary>
        public static Level GetLevel ( int id )
        {
            // Visits every pack, purchased or not, in LevelPacks order; no early exit is taken at
            // pack level, only on a matching level.
            foreach ( var pack in LevelPacks )
            {
                // Scans in the pack's own list order. Level ids inside a pack are consecutive, so
                // id n sits at position n minus the pack's first id. For example, id 13 is at
                // position 5 of The Escape (13 − 8), its "06", "The Knife".
                foreach ( var level in pack.Levels )
                {
                    // Compares against Id, not Name, because names such as "03" appear in all five
                    // packs and would be ambiguous. Returning on the first hit means that if two
                    // levels ever shared an id, the one earlier in the scan would win.
                    if ( id == level.Id )
                        return level;
                }
            }
            // Reached only when no level in any pack carries the id; a miss is reported by this
            // null rather than by an exception.
            return null;
        }

        /// <summary>
        /// Resolves the current level in two steps. CurentLevelPack picks the pack by
        /// CurentLevelPackId, and then that pack's own CurentLevel value is returned. No level is
        /// stored in this class, so the result depends both on the index kept here and on whatever
        /// the selected pack's CurentLevel yields.
        /// </summary>
        public static Level CurentLevel
        {
            // Computed on every read; if CurentLevelPackId is out of range, the exception from
            // CurentLevelPack surfaces here.
            get
            {
                // MakeNextLevelCurent reads Id from this value without a check. If this ever
                // returned null, that step would throw NullReferenceException before any selection
                // changed.
                return CurentLevelPack.CurentLevel;
            }
        }

        /// <summary>
        /// Called only from the static constructor, once for each Level initializer, so ids follow
        /// the order in which the levels are written. Together with the starting value of _nextId,
        /// this fixes the 0–39 numbering that GetLevel, MakeLevelCurent and MakeNextLevelCurent
        /// rely on.
        /// </summary>
        private static int GetNextLevelId ()
        {
            // Post-increment returns the old value. The first call returns 0 and leaves 1, and the
            // eighth returns 7 and leaves 8, so Training ends at id 7 and The Escape starts at id
            // 8.
            return _nextId++;
        }

        /// <summary>
        /// Same scheme for packs, kept on a separate counter so pack ids run 0–4 rather than
        /// sharing numbers with level ids.
        /// </summary>
        private static int GetNextLevelPackId ()
        {
            // Post-increment again: the five calls return 0, 1, 2, 3 and 4 and leave _nextPackId
            // at 5. Each call happens while its pack's initializer runs, before that pack's levels
            // receive their ids.
            return _nextPackId++;
        }

        /// <summary>
        /// Selects a level by global id. Packs are asked in list order through
        /// LevelPack.MakeLevelCurent, and the first one that returns true has its index stored. The
        /// method then reports true. If no pack returns true, CurentLevelPackId keeps its previous
        /// value and the method returns false. Purchased is not read here.
        /// </summary>
        public static bool MakeLevelCurent ( int id )
        {
            // Uses an index loop instead of foreach because the position itself is what gets
            // stored in CurentLevelPackId.
            for ( int i = 0; i < LevelPacks.Count; i++ )
            {
                // The element at position i. Storing i later makes CurentLevelPack return this
                // same object through the indexer.
                var pack = LevelPacks[i];
                // Each pack decides whether it takes the id. Only the pack at index 2 holds a
                // level with id 20, yet for that id the packs at index 0 and 1 are asked first and
                // return before index 2 is reached. The order of LevelPacks therefore decides
                // which pack is consulted first.
                if ( pack.MakeLevelCurent( id ) )
                {
                    // Set only after a pack has accepted the id, so a call that fails never moves
                    // the current pack. Storing the index rather than pack.Id keeps
                    // CurentLevelPack's list lookup in step with this choice even if pack ids
                    // stopped matching positions.
                    CurentLevelPackId = i;
                    // Stops at the first acceptance, so later packs are not asked and this method
                    // makes at most one pack current per call.
                    return true;
                }
            }
            // Reached when every pack returned false, for example for an id that no pack holds.
            // Callers that ignore the result keep the earlier selection, including the default
            // index 0.
            return false;
        }

        /// <summary>
        /// Advances to the level whose id is one above the current one, relying on ids being
        /// consecutive across the whole catalog. Moving past the end of a pack therefore crosses
        /// into the next pack. From Training "08" (id 7), the next id is 8, The Escape "01", and
        /// CurentLevelPackId becomes 1. Purchased plays no part, so the step can cross into a pack
        /// whose flag is false.
        /// </summary>
        public static void MakeNextLevelCurent ()
        {
            // Reads CurentLevel before changing anything, so the id comes from the selection in
            // force at call time. If MakeLevelCurent(id + 1) returns false, the current pack index
            // is left unchanged and the fallback below runs. For example, from The Outskirts "08",
            // 39 + 1 = 40, and no pack holds id 40.
            if ( !MakeLevelCurent( CurentLevel.Id + 1 ) )
            {
                // Falls back to id 0, Training "01", the first level created, so advancing past
                // the last level restarts the catalog from its beginning. The result of this call
                // is not checked. In the catalog as built, the Training pack holds id 0.
                MakeLevelCurent( 0 );
            }
        }
    }
}
