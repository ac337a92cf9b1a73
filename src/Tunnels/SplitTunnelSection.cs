using System.Collections.Generic;
using com.prilador.zentunnellite.LevelPacks;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;
using OpenTK;

namespace com.prilador.zentunnellite.Tunnels
{
    /// <summary>
    /// One segment where the tunnel forks: the parent's end rectangle is divided into two tubes
    /// that end in a left and a right opening, side by side with SplitPadding between them. The
    /// two inner walls meet on the parent's centre line at the near end, so a ship on either side
    /// of it flies into that branch.
    /// </summary>
    public class SplitTunnelSection : ITunnelSection
    {
        private TextureInfo _tileTextureInfo;

        public float Height { get; set; }
        public float Width { get; set; }
        public float CenterX { get; set; }
        public float CenterZ { get; set; }
        public float PosY { get; set; }

        public float Height2 { get; set; }
        public float Width2 { get; set; }
        public float Height3 { get; set; }
        public float Width3 { get; set; }

        /// <summary> The centre of the left opening. </summary>
        public float CenterX2
        {
            get { return CenterX - WorldData.SplitPadding / 2 - Width2 / 2; }
        }

        public float CenterZ2
        {
            get { return CenterZ; }
        }

        /// <summary> The centre of the right opening. </summary>
        public float CenterX3
        {
            get { return CenterX + WorldData.SplitPadding / 2 + Width3 / 2; }
        }

        public float CenterZ3
        {
            get { return CenterZ; }
        }

        public List<Vertex> WallVerts { get; private set; }
        public List<Bot> Bots { get; private set; }
        public List<Door> Doors { get; private set; }
        public ITunnelSection Parent { get; set; }
        public List<ITunnelSection> Children { get; private set; }

        public SplitTunnelSection(TextureId textureId)
        {
            Children = new List<ITunnelSection>();
            WallVerts = new List<Vertex>();
            Bots = new List<Bot>();
            Doors = new List<Door>();

            _tileTextureInfo = TextureManager.TextureMap[textureId];
        }

        /// <summary>
        /// Builds both tubes over one segment length of the current level; PosY then stands at the
        /// far end, where the branches start.
        /// </summary>
        public void Build()
        {
            float posY2 = PosY + LevelManager.CurentLevel.SegmentLength;

            // Left tube: from the parent's left half to the left opening.
            BuildTube(CenterX - Width / 2, CenterX, PosY, CenterX2 - Width2 / 2, CenterX2 + Width2 / 2, Height2, posY2);
            // Right tube: from the parent's right half to the right opening.
            BuildTube(CenterX, CenterX + Width / 2, PosY, CenterX3 - Width3 / 2, CenterX3 + Width3 / 2, Height3, posY2);

            PosY = posY2;
        }

        /// <summary>
        /// Four walls in TunnelSegment's corner order (top, right, bottom, left), so their normals
        /// face into the tube.
        /// </summary>
        private void BuildTube(float leftX, float rightX, float posY, float leftX2, float rightX2, float height2, float posY2)
        {
            float lowerZ = CenterZ - Height / 2;
            float upperZ = CenterZ + Height / 2;
            float lowerZ2 = CenterZ - height2 / 2;
            float upperZ2 = CenterZ + height2 / 2;

            Vector3 pos1 = new Vector3(leftX, posY, upperZ);
            Vector3 pos2 = new Vector3(leftX2, posY2, upperZ2);
            Vector3 pos3 = new Vector3(rightX, posY, upperZ);
            Vector3 pos4 = new Vector3(rightX2, posY2, upperZ2);
            Vector3 pos5 = new Vector3(rightX, posY, lowerZ);
            Vector3 pos6 = new Vector3(rightX2, posY2, lowerZ2);
            Vector3 pos7 = new Vector3(leftX, posY, lowerZ);
            Vector3 pos8 = new Vector3(leftX2, posY2, lowerZ2);

            AddWall(pos1, pos2, pos3, pos4);
            AddWall(pos3, pos4, pos5, pos6);
            AddWall(pos5, pos6, pos7, pos8);
            AddWall(pos7, pos8, pos1, pos2);
        }

        private void AddWall(Vector3 pos1, Vector3 pos2, Vector3 pos3, Vector3 pos4)
        {
            WallVerts.AddRange(TunnelUtil.GetWall(pos1, pos2, pos3, pos4,
                _tileTextureInfo.UVcolor_upperLeft_1, _tileTextureInfo.UVcolor_upperRight_2, _tileTextureInfo.UVcolor_lowerLeft_3, _tileTextureInfo.UVcolor_lowerRight_4,
                _tileTextureInfo.UVnormal_upperLeft_1, _tileTextureInfo.UVnormal_upperRight_2, _tileTextureInfo.UVnormal_lowerLeft_3, _tileTextureInfo.UVnormal_lowerRight_4,
                _tileTextureInfo.SpriteSheetId));
        }

        /// <summary>
        /// The split has no entry test of its own: the pipes after it build the next splits.
        /// </summary>
        public void ShipMoved(Vector3 pos)
        {
        }

        /// <summary>
        /// Never raised, so no handler is kept.
        /// </summary>
        public event SpaceEnteredHandler SpaceEntered
        {
            add { }
            remove { }
        }
    }
}
