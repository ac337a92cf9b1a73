/*
 * Generates one straight run of tunnel, segment by segment, and reports when the ship first enters
 * its opening. Sizes, center position and center bounds are forwarded to a private TunnelSegment,
 * so setting them configures the state that Build then advances. Build appends a wall vertex batch
 * per segment and, on some even segments, a door batch and possibly a bot batch, using the current
 * level's chances. After Build, ShipMoved tests a ship position against a box taken from the first
 * wall vertices and raises SpaceEntered once.
 */
using System.Collections.Generic;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;
using OpenTK;
using com.prilador.zentunnellite.LevelPacks;

namespace com.prilador.zentunnellite.Tunnels
{
    public class PipeTunnelSection : ITunnelSection
    {
        /// <summary>
        /// Number of segments Build emits; the constructor takes it from the current level, and
        /// callers may override it before Build.
        /// </summary>
        public int TotalLengthInSegments { get; set; }
        public float MinHeight
        {
            get { return _tunnelSegment.MinHeight; }
            set { _tunnelSegment.MinHeight = value; }
        }
        public float MinWidth
        {
            get { return _tunnelSegment.MinWidth; }
            set { _tunnelSegment.MinWidth = value; }
        }
        public float MaxHeight
        {
            get { return _tunnelSegment.MaxHeight; }
            set { _tunnelSegment.MaxHeight = value; }
        }
        public float MaxWidth
        {
            get { return _tunnelSegment.MaxWidth; }
            set { _tunnelSegment.MaxWidth = value; }
        }
        public float SegmentLength { get; set; }
        public float SegmentVariation { get; set; }
        public float SegmentUpDownVariation { get; set; }
        public float SegmentWallChance { get; set; }

        /// <summary>
        /// Holds the running geometry; every size, center and bound property reads and writes it,
        /// so values set before Build are its starting state.
        /// </summary>
        private TunnelSegment _tunnelSegment;

        public float Height { get { return _tunnelSegment.Height; } set { _tunnelSegment.Height = value; } }
        public float Width { get { return _tunnelSegment.Width; } set { _tunnelSegment.Width = value; } }
        public float CenterX { get { return _tunnelSegment.CenterX; } set { _tunnelSegment.CenterX = value; } }
        public float MinCenterX { get { return _tunnelSegment.MinCenterX; } set { _tunnelSegment.MinCenterX = value; } }
        public float MaxCenterX { get { return _tunnelSegment.MaxCenterX; } set { _tunnelSegment.MaxCenterX = value; } }
        public float CenterZ { get { return _tunnelSegment.CenterZ; } set { _tunnelSegment.CenterZ = value; } }
        public float MinCenterZ { get { return _tunnelSegment.MinCenterZ; } set { _tunnelSegment.MinCenterZ = value; } }
        public float MaxCenterZ { get { return _tunnelSegment.MaxCenterZ; } set { _tunnelSegment.MaxCenterZ = value; } }
        public float PosY { get { return _tunnelSegment.PosY; } set { _tunnelSegment.PosY = value; } }
        public List<Vertex> WallVerts { get; private set; }
        public List<Bot> Bots { get; private set; }
        public List<Door> Doors { get; private set; }
        public ITunnelSection Parent { get; set; }
        public List<ITunnelSection> Children { get; private set; }

        /// <summary>
        /// Latch that keeps SpaceEntered from firing more than once per section.
        /// </summary>
        private bool _spaceEntered;

        public PipeTunnelSection(TextureId textureId)
        {
            Children = new List<ITunnelSection>();
            WallVerts = new List<Vertex>();
            Bots = new List<Bot>();
            Doors = new List<Door>();

            _tunnelSegment = new TunnelSegment(textureId);

            // Extreme float values leave the center unbounded in X and Z until a caller narrows
            // one side.
            MinCenterX = float.MinValue;
            MaxCenterX = float.MaxValue;
            MinCenterZ = float.MinValue;
            MaxCenterZ = float.MaxValue;

            TotalLengthInSegments = LevelManager.CurentLevel.SegmentCount;
            SegmentLength = LevelManager.CurentLevel.SegmentLength;
            SegmentVariation = LevelManager.CurentLevel.SegmentVariation;
            SegmentUpDownVariation = LevelManager.CurentLevel.SegmentUpDownVariation;
            SegmentWallChance = LevelManager.CurentLevel.SegmentWallChance;

            // Size limits start from world defaults, not from the level.
            MinHeight = WorldData.DefaultSegmentMinHeight;
            MinWidth = WorldData.DefaultSegmentMinWidth;
            MaxHeight = WorldData.DefaultSegmentMaxHeight;
            MaxWidth = WorldData.DefaultSegmentMaxWidth;
        }

        /// <summary>
        /// Must run after the size and position setters, since each batch continues from the
        /// segment's current state.
        /// </summary>
        public void Build()
        {
            for (var i = 0; i < TotalLengthInSegments; i++)
            {
                WallVerts.AddRange(_tunnelSegment.GetNextWallVertexBatch(SegmentVariation, SegmentUpDownVariation, SegmentLength));

                // Doors are only rolled on even i, with the level's SegmentWallChance doubled: 0.2
                // gives 0.4 on each even segment, about one door per five segments overall.
                if (i%2 == 0 && WorldData.Rand.NextDouble() < 2*LevelManager.CurentLevel.SegmentWallChance)
                {
                    var withCeiling = WorldData.Rand.NextDouble() < 0.5;
                    var isBot = WorldData.Rand.NextDouble() < LevelManager.CurentLevel.SegmentBotChance;
                    // Sliding is only rolled when there is no bot, so a door that comes with a bot
                    // is never sliding.
                    var isSliding = !isBot && WorldData.Rand.NextDouble() < LevelManager.CurentLevel.SegmentElseSlidingChance;

                    // A door batch is added whenever this branch runs, bot or not.
                    Doors.AddRange(_tunnelSegment.GetNextDoorBatch(withCeiling, isSliding));

                    if (isBot)
                    {
                        // Chained rolls: with BotOneChance 0.3 and BotTwoChance 0.5, One is picked
                        // 30% of the time, Two 0.7 × 0.5 = 35%, and Three the remaining 35%.
                        var botType = WorldData.Rand.NextDouble() < LevelManager.CurentLevel.BotOneChance
                                          ? BotType.One
                                          : WorldData.Rand.NextDouble() < LevelManager.CurentLevel.BotTwoChance
                                                ? BotType.Two
                                                : BotType.Three;
                        Bots.AddRange(_tunnelSegment.GetNextBotBatch(withCeiling, botType));
                    }
                }
            }
        }

        /// <summary>
        /// Has effect only with a handler attached, before the first trigger, and once Build has
        /// produced at least 10 wall vertices, since the test indexes up to WallVerts[8].
        /// </summary>
        public void ShipMoved(Vector3 pos)
        {
            if (SpaceEntered != null && !_spaceEntered && WallVerts.Count >= 10)
            {
                // Strict inequalities: the position must lie inside the Y range from vertex 0 to
                // vertex 1, the X range from vertex 0 to vertex 2 and the Z range from vertex 8 to
                // vertex 0, so a point on a face does not count.
                if (pos.Y > WallVerts[0].PosY && pos.Y < WallVerts[1].PosY && //y
                    pos.X > WallVerts[0].PosX && pos.X < WallVerts[2].PosX && //x
                    pos.Z > WallVerts[8].PosZ && pos.Z < WallVerts[0].PosZ) //z

                {
                    // Latched before the event is raised, so every later call skips the test.
                    _spaceEntered = true;
                    OnSpaceEntered();
                }
            }
        }

        public event SpaceEnteredHandler SpaceEntered;

        protected void OnSpaceEntered()
        {
            if (SpaceEntered != null)
                SpaceEntered();
        }
    }
}
