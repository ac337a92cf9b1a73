/*
 * Assembles the level's tunnel as a tree of sections and prepares, each frame, the vertices to
 * draw near the ship. Build creates a three-segment straight start and a first fork: a split
 * section with a left and a right straight pipe. Deeper forks are built lazily, as each pipe's
 * SpaceEntered handler recurses one depth further when the ship first enters it, up to the level's
 * section limit. PrepareVerts walks the tree with the ship position, which can grow it,
 * regenerates door and bot vertices in Y order, and culls both vertex lists to the range ahead.
 * Build must be called before PrepareVerts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.prilador.zentunnellite.LevelPacks;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;
using OpenTK;

namespace com.prilador.zentunnellite.Tunnels
{
    public class Tunnel
    {
        /// <summary>
        /// Every wall vertex built so far, in build order; the shown code only appends to it.
        /// </summary>
        private readonly List<Vertex> _tempWallVerts;
        /// <summary>
        /// Door and bot vertices, refilled from scratch on every PrepareDoorsAndBots call.
        /// </summary>
        private readonly List<Vertex> _tempDoorBotVerts;

        private ITunnelSection _tunnelSectionStart;

        /// <summary>
        /// Visible subset of the wall vertices, rebuilt by Cull on each PrepareVerts.
        /// </summary>
        public List<Vertex> WallVerts { get; private set; }
        public List<Vertex> DoorBotVerts { get; private set; } 

        /// <summary>
        /// Kept sorted by MaxBottomLeftPos.Y after each Build step, which the merge in
        /// PrepareDoorsAndBots relies on.
        /// </summary>
        public List<Bot> Bots { get; private set; }
        public List<Door> Doors { get; private set; }

        //Controls
        public float Floor { get; set; }
        public float Height { get; set; }
        public float Width { get; set; }
        public float CenterX { get; set; }
        public float CenterZ { get; set; }
        public float PosY { get; set; }

        /// <summary>
        /// Set when no wall triangle falls inside the view range.
        /// </summary>
        public bool EndReached { get; private set; }

        /// <summary>
        /// Start dimensions come from world defaults; Build copies them into the start section
        /// once, so changing them afterwards does not alter built geometry.
        /// </summary>
        public Tunnel()
        {
            WallVerts = new List<Vertex>();
            DoorBotVerts = new List<Vertex>();
            _tempWallVerts = new List<Vertex>();
            _tempDoorBotVerts = new List<Vertex>();

            //Basic 'start' tunnel
            Height = WorldData.DefaultSegmentStartHeight;
            Width = WorldData.DefaultSegmentStartWidth;
            CenterX = WorldData.DefaultSegmentStartCenterX;
            CenterZ = WorldData.DefaultSegmentStartCenterZ;
            PosY = WorldData.DefaultSegmentStartPosY;

            Bots = new List<Bot>();
            Doors = new List<Door>();
        }

        public void Build()
        {
            // Only the start section's wall vertices are collected below; its door and bot lists
            // are not copied into Bots and Doors.
            _tunnelSectionStart = new PipeTunnelSection(LevelManager.CurentLevel.WallTextureId)
                                      {
                                          Height = Height, 
                                          Width = Width, 
                                          CenterX = CenterX, 
                                          CenterZ = CenterZ,
                                          PosY = PosY,
                                          Parent = null,
                                          TotalLengthInSegments = 3,
                                      };

            _tunnelSectionStart.Build();
            _tempWallVerts.AddRange(_tunnelSectionStart.WallVerts);

            // Depth 0 builds the first fork immediately; later depths wait for the ship.
            Build(_tunnelSectionStart, 0);
        }

        private void Build(ITunnelSection parentTunnelSection, int curDepth)
        {
            // Stops once curDepth reaches TunnelSectionsPerLevel; with a limit of 0 no fork is
            // built at all.
            if (curDepth < LevelManager.CurentLevel.TunnelSectionsPerLevel)
            {
                // Texture alternates by depth: even depths use WallTextureId, odd ones
                // WallTexture2Id.
                var textureId = curDepth % 2 == 0 ? LevelManager.CurentLevel.WallTextureId : LevelManager.CurentLevel.WallTexture2Id;

                // The split starts from the parent's size and position as they read after the
                // parent's Build.
                var tunnelSection = new SplitTunnelSection(textureId)
                                        {
                                            Height = parentTunnelSection.Height,
                                            Width = parentTunnelSection.Width,
                                            CenterX = parentTunnelSection.CenterX,
                                            CenterZ = parentTunnelSection.CenterZ,
                                            PosY = parentTunnelSection.PosY,
                                            Parent = parentTunnelSection
                                        };

                // Each branch size is uniform in [min, max): NextDouble 0.25 with min 2 and max 6
                // gives 0.25 × 4 + 2 = 3.
                tunnelSection.Height2 = (float)(WorldData.Rand.NextDouble() * (WorldData.DefaultSegmentMaxHeight - WorldData.DefaultSegmentMinHeight) + WorldData.DefaultSegmentMinHeight);
                tunnelSection.Width2 = (float)(WorldData.Rand.NextDouble() * (WorldData.DefaultSegmentMaxWidth - WorldData.DefaultSegmentMinWidth) + WorldData.DefaultSegmentMinWidth);
                tunnelSection.Height3 = (float)(WorldData.Rand.NextDouble() * (WorldData.DefaultSegmentMaxHeight - WorldData.DefaultSegmentMinHeight) + WorldData.DefaultSegmentMinHeight);
                tunnelSection.Width3 = (float)(WorldData.Rand.NextDouble() * (WorldData.DefaultSegmentMaxWidth - WorldData.DefaultSegmentMinWidth) + WorldData.DefaultSegmentMinWidth);

                tunnelSection.Build();

                parentTunnelSection.Children.Add(tunnelSection);
                _tempWallVerts.AddRange(tunnelSection.WallVerts);
                Bots.AddRange(tunnelSection.Bots);
                Doors.AddRange(tunnelSection.Doors);

                //---------- Left
                var tunnelSectionLeft = new PipeTunnelSection(textureId)
                                            {
                                                Height = tunnelSection.Height2,
                                                Width = tunnelSection.Width2,
                                                CenterX = tunnelSection.CenterX2,
                                                CenterZ = tunnelSection.CenterZ2,
                                                PosY = tunnelSection.PosY,
                                                Parent = tunnelSection,
                                                TotalLengthInSegments = LevelManager.CurentLevel.SegmentCount
                                            };

                // Caps the left pipe's center at its start center plus half its width: CenterX 10
                // and Width 4 give a maximum of 12.
                tunnelSectionLeft.MaxCenterX = tunnelSectionLeft.CenterX + (tunnelSectionLeft.Width / 2f);

                tunnelSectionLeft.Build();

                tunnelSection.Children.Add(tunnelSectionLeft);

                // The lambda captures this section and curDepth + 1, so the next fork grows off
                // this branch only when the ship enters it, and at most once because ShipMoved
                // latches.
                tunnelSectionLeft.SpaceEntered += () => Build(tunnelSectionLeft, curDepth + 1);

                _tempWallVerts.AddRange(tunnelSectionLeft.WallVerts);
                Bots.AddRange(tunnelSectionLeft.Bots);
                Doors.AddRange(tunnelSectionLeft.Doors);

                //------------ Right
                var tunnelSectionRight = new PipeTunnelSection(textureId)
                {
                    Height = tunnelSection.Height3,
                    Width = tunnelSection.Width3,
                    CenterX = tunnelSection.CenterX3,
                    CenterZ = tunnelSection.CenterZ3,
                    PosY = tunnelSection.PosY,
                    Parent = tunnelSection,
                    TotalLengthInSegments = LevelManager.CurentLevel.SegmentCount
                };

                // Mirror of the left cap as a floor: CenterX 10 and Width 4 give a minimum of 8.
                tunnelSectionRight.MinCenterX = tunnelSectionRight.CenterX - (tunnelSectionRight.Width / 2f);

                tunnelSectionRight.Build();

                tunnelSection.Children.Add(tunnelSectionRight);

                tunnelSectionRight.SpaceEntered += () => Build(tunnelSectionRight, curDepth + 1);

                _tempWallVerts.AddRange(tunnelSectionRight.WallVerts);
                Bots.AddRange(tunnelSectionRight.Bots);
                Doors.AddRange(tunnelSectionRight.Doors);

                // Re-sorting after every step keeps both lists ordered even when later branches
                // add items lower in Y; ToList replaces the list objects.
                Doors = Doors.OrderBy(d => d.MaxBottomLeftPos.Y).ToList();
                Bots = Bots.OrderBy(b => b.MaxBottomLeftPos.Y).ToList();
            }
        }

        /// <summary>
        /// Calls ShipMoved on a section before visiting its children, so children added by a
        /// triggered Build are already in the list when the loop starts and are tested in the same
        /// pass.
        /// </summary>
        private void MoveShip(Vector3 pos, ITunnelSection parentTunnelSection)
        {
            parentTunnelSection.ShipMoved(pos);

            foreach (var section in parentTunnelSection.Children)
            {
                MoveShip(pos, section);
            }
        }

        public void PrepareVerts(Vector3 pos, float far)
        {
            // Moving the ship first lets any newly built sections take part in this frame's doors,
            // bots and culling.
            MoveShip(pos, _tunnelSectionStart);
            PrepareDoorsAndBots();

            Cull(WallVerts, _tempWallVerts, pos.Y, pos.Y + far);
            Cull(DoorBotVerts, _tempDoorBotVerts, pos.Y, pos.Y + far);
            // An empty result means the ship is past the last built wall triangle.
            EndReached = WallVerts.Count == 0;
        }

        /// <summary>
        /// Merges Doors and Bots, both sorted by MaxBottomLeftPos.Y, into one vertex list in
        /// ascending Y, as in the merge step of merge sort; on equal Y the bot goes first. Dead
        /// items are skipped but still advance their index.
        /// </summary>
        private void PrepareDoorsAndBots()
        {
            _tempDoorBotVerts.Clear();

            var doorIdx = 0;
            var botIdx = 0;

            while (doorIdx < Doors.Count && botIdx < Bots.Count)
            {
                if (Doors[doorIdx].MaxBottomLeftPos.Y < Bots[botIdx].MaxBottomLeftPos.Y)
                {
                    if (Doors[doorIdx].Alive)
                        _tempDoorBotVerts.AddRange(Doors[doorIdx].GetNextVertexBatch(TextureManager.TextureMap[TextureId.GreenGridLaser]));
                    doorIdx++;
                }
                else
                {
                    if (Bots[botIdx].Alive)
                        _tempDoorBotVerts.AddRange(Bots[botIdx].GetNextVertexBatch());
                    botIdx++;
                }
            }

            // Drains whichever list still has items after the other ran out.
            while (doorIdx < Doors.Count)
            {
                if (Doors[doorIdx].Alive)
                    _tempDoorBotVerts.AddRange(Doors[doorIdx].GetNextVertexBatch(TextureManager.TextureMap[TextureId.GreenGridLaser]));
                doorIdx++;
            }

            while (botIdx < Bots.Count)
            {
                if (Bots[botIdx].Alive)
                    _tempDoorBotVerts.AddRange(Bots[botIdx].GetNextVertexBatch());
                botIdx++;
            }
        }

        /// <summary>
        /// Reads inVerts as consecutive triangles and keeps each one whose Y extent overlaps [minY,
        /// maxY]: at least one vertex at or above minY and one at or below maxY. With range 100 to
        /// 300, Ys 90, 95, 120 are kept. Triangles are visited last to first, so the output
        /// reverses their order; fewer than 3 inputs give an empty result.
        /// </summary>
        private void Cull(List<Vertex> outVerts, List<Vertex> inVerts, float minY, float maxY)
        {
            outVerts.Clear();

            var idx = inVerts.Count() - 3;
            while (idx >= 0)
            {
                if ((inVerts[idx].PosY >= minY || inVerts[idx + 1].PosY >= minY ||
                     inVerts[idx + 2].PosY >= minY) &&
                    (inVerts[idx].PosY <= maxY || inVerts[idx + 1].PosY <= maxY ||
                     inVerts[idx + 2].PosY <= maxY))
                {
                    outVerts.Add(inVerts[idx]);
                    outVerts.Add(inVerts[idx + 1]);
                    outVerts.Add(inVerts[idx + 2]);
                }
                idx = idx - 3;
            }
        }
    }
}
