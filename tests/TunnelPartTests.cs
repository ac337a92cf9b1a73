using System.Collections.Generic;
using System.Linq;
using com.prilador.zentunnellite.LevelPacks;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Tunnels;
using com.prilador.zentunnellite.Utils;
using OpenTK;
using Xunit;

namespace Game.Tests
{
    public class TunnelPartTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test runs with level 0 current and
        /// reads SegmentLength from it.
        /// </summary>
        public TunnelPartTests()
        {
            LevelManager.MakeLevelCurent(0);
        }

        [Fact]
        public void SplitEndsInTwoOpeningsSideBySideWithInwardWalls()
        {
            var split = new SplitTunnelSection(TextureId.UrbancamoGray) { Height = 16, Width = 24, CenterX = 2, CenterZ = 1, PosY = 45, Width2 = 20, Height2 = 10, Width3 = 14, Height3 = 12 };
            split.Build();

            // Build moves PosY from the near end to the far end by one segment, so 45 stays the
            // near-end Y for the checks below.
            Assert.Equal(45 + LevelManager.CurentLevel.SegmentLength, split.PosY);
            float leftOpeningRight = split.CenterX2 + split.Width2 / 2;
            float rightOpeningLeft = split.CenterX3 - split.Width3 / 2;
            Assert.Equal(WorldData.SplitPadding, rightOpeningLeft - leftOpeningRight, 3);
            // With CenterX 2, the gap between the openings is centred on X=2, and each opening's
            // inner edge is half of SplitPadding away from it.
            Assert.Equal(split.CenterX, (leftOpeningRight + rightOpeningLeft) / 2, 3);
            Assert.Equal(split.CenterZ, split.CenterZ2);
            Assert.Equal(split.CenterZ, split.CenterZ3);

            // Two tubes of four walls; each wall's normal points at the tube's own axis.
            Assert.Equal(48, split.WallVerts.Count);
            // Steps one triangle at a time. The first 24 vertices (8 triangles) belong to the left
            // tube.
            for (int i = 0; i < 48; i += 3)
            {
                bool left = i < 24;
                Vector3 centroid = Centroid(split.WallVerts, i);
                // t runs from 0 at the near end (Y=45) to 1 at the far end.
                float t = (centroid.Y - 45) / (split.PosY - 45);
                // At the near end each tube's axis is in the middle of its half of the parent: 2 ±
                // 24/4, giving X -4 or 8. At the far end it is the opening's centre, and the axis
                // is interpolated linearly between the two.
                float nearX = left ? split.CenterX - split.Width / 4 : split.CenterX + split.Width / 4;
                float farX = left ? split.CenterX2 : split.CenterX3;
                var axis = new Vector3(nearX + (farX - nearX) * t, centroid.Y, split.CenterZ);
                Vertex v = split.WallVerts[i];
                // A positive dot product means the normal points from the triangle toward the
                // axis. i / 6 numbers walls as pairs of triangles.
                Assert.True(Vector3.Dot(new Vector3(v.NormalX, v.NormalY, v.NormalZ), axis - centroid) > 0, "wall " + i / 6 + " faces out");
            }

            // The inner walls meet on the parent's centre line at the near end.
            IEnumerable<float> nearXs = split.WallVerts.Where(v => v.PosY == 45).Select(v => v.PosX);
            // At the near end only three X values may appear: 2 - 12 = -10, 2 and 14. These are
            // the two outer walls and the shared inner wall.
            Assert.Equal(new[] { split.CenterX - 12, split.CenterX, split.CenterX + 12 }, nearXs.Distinct().OrderBy(x => x));
        }

        [Fact]
        public void TunnelStartsBothPipesOfTheSplitAtItsFarEndInItsOpenings()
        {
            var tunnel = new Tunnel();
            tunnel.Build();

            // The start section is read through Phone.Get by the member name _tunnelSectionStart.
            ITunnelSection start = Phone.Get<ITunnelSection>(tunnel, "_tunnelSectionStart");
            // Single throws unless the start section has exactly one child.
            var split = (SplitTunnelSection)start.Children.Single();
            Assert.Equal(start.PosY + LevelManager.CurentLevel.SegmentLength, split.PosY);
            Assert.Equal(2, split.Children.Count);
            // The first wall vertex of each pipe must sit at the split's far end, on the left edge
            // of its opening.
            Vertex left = split.Children[0].WallVerts[0];
            Vertex right = split.Children[1].WallVerts[0];
            Assert.Equal(split.PosY, left.PosY);
            Assert.Equal(split.PosY, right.PosY);
            Assert.Equal(split.CenterX2 - split.Width2 / 2, left.PosX, 3);
            Assert.Equal(split.CenterX3 - split.Width3 / 2, right.PosX, 3);
        }

        [Fact]
        public void DoorClosesItsHalfFacingTheShipAndASlidingDoorStaysInTheTunnel()
        {
            TextureInfo texture = TextureManager.TextureMap[TextureId.GreenGridLaser];
            // The door frame spans X -12..12. OnLeft true closes -12..0, and false closes 0..12.
            Assert.Equal(new[] { -12f, 0f }, XSpan(NewDoor(true, false).GetNextVertexBatch(texture)));
            Assert.Equal(new[] { 0f, 12f }, XSpan(NewDoor(false, false).GetNextVertexBatch(texture)));

            Vertex first = NewDoor(true, false).GetNextVertexBatch(texture)[0];
            Assert.Equal(0, first.NormalX, 5);
            // The door's normal is (0, -1, 0), facing negative Y.
            Assert.Equal(-1, first.NormalY, 5);
            Assert.Equal(0, first.NormalZ, 5);

            Door sliding = NewDoor(true, true);
            var spans = new List<float[]>();
            // Over 100 frames the sliding half stays 12 wide with its left edge in -12..0, so it
            // never leaves the tunnel. The min and max afterwards show it reaches both walls.
            for (int frame = 0; frame < 100; frame++)
            {
                float[] span = XSpan(sliding.GetNextVertexBatch(texture));
                Assert.InRange(span[0], -12f, 0f);
                Assert.Equal(12f, span[1] - span[0], 3);
                spans.Add(span);
            }
            Assert.Equal(-12f, spans.Min(s => s[0]), 3);
            Assert.Equal(12f, spans.Max(s => s[1]), 3);
        }

        /// <summary>
        /// The frame is 24 wide, at Y=30, spanning Z -8..8.
        /// </summary>
        private static Door NewDoor(bool onLeft, bool sliding)
        {
            return new Door
            {
                MaxBottomLeftPos = new Vector3(-12, 30, -8),
                MaxBottomRightPos = new Vector3(12, 30, -8),
                MaxTopLeftPos = new Vector3(-12, 30, 8),
                MaxTopRightPos = new Vector3(12, 30, 8),
                OnLeft = onLeft,
                Sliding = sliding,
            };
        }

        private static float[] XSpan(List<Vertex> verts)
        {
            return new[] { verts.Min(v => v.PosX), verts.Max(v => v.PosX) };
        }

        /// <summary>
        /// Averages the three vertices of the triangle starting at i, so i + 2 must be a valid
        /// index.
        /// </summary>
        private static Vector3 Centroid(List<Vertex> verts, int i)
        {
            return new Vector3((verts[i].PosX + verts[i + 1].PosX + verts[i + 2].PosX) / 3, (verts[i].PosY + verts[i + 1].PosY + verts[i + 2].PosY) / 3, (verts[i].PosZ + verts[i + 1].PosZ + verts[i + 2].PosZ) / 3);
        }
    }
}
