using System.Collections.Generic;
using com.prilador.zentunnellite.LevelPacks;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;
using OpenTK;

namespace com.prilador.zentunnellite.Tunnels
{
    /// <summary>
    /// A wall across one half of the tunnel's rectangle, leaving the other half open. A sliding
    /// door moves across, so its gap moves from side to side.
    /// </summary>
    public class Door
    {
        /// <summary>
        /// How far the door's left edge lies right of the rectangle's left edge, as a share of the
        /// tunnel width: 0 closes the left half, 0.5 the right half.
        /// </summary>
        private float _offset = -1;
        private float _direction = 1;

        public Vector3 MaxTopLeftPos { get; set; }
        public Vector3 MaxTopRightPos { get; set; }
        public Vector3 MaxBottomLeftPos { get; set; }
        public Vector3 MaxBottomRightPos { get; set; }

        public bool OnLeft { get; set; }
        public bool Sliding { get; set; }

        /// <summary>
        /// Doors cannot be destroyed.
        /// </summary>
        public bool Alive
        {
            get { return true; }
        }

        /// <summary>
        /// One quad, built from the four Max*Pos corners, so those must be set first. Its normal
        /// points along -Y, towards the oncoming ship. A sliding door moves on each call by the
        /// current level's DoorOpenSpeed and turns back at the walls.
        /// </summary>
        public List<Vertex> GetNextVertexBatch(TextureInfo doorTextureInfo)
        {
            if (_offset < 0)
            {
                _offset = OnLeft ? 0 : 0.5f;
            }
            else if (Sliding)
            {
                _offset += _direction * LevelManager.CurentLevel.DoorOpenSpeed;
                if (_offset <= 0 || _offset >= 0.5f)
                {
                    _offset = System.Math.Min(System.Math.Max(_offset, 0), 0.5f);
                    _direction = -_direction;
                }
            }

            var tunnelWidth = MaxTopRightPos.X - MaxTopLeftPos.X;
            var wallX1 = MaxTopLeftPos.X + _offset * tunnelWidth;
            var wallX2 = wallX1 + tunnelWidth / 2;

            var topLeft = new Vector3(wallX1, MaxTopLeftPos.Y, MaxTopLeftPos.Z);
            var topRight = new Vector3(wallX2, MaxTopRightPos.Y, MaxTopRightPos.Z);
            var bottomLeft = new Vector3(wallX1, MaxBottomLeftPos.Y, MaxBottomLeftPos.Z);
            var bottomRight = new Vector3(wallX2, MaxBottomRightPos.Y, MaxBottomRightPos.Z);

            return TunnelUtil.GetWall(topRight, topLeft, bottomRight, bottomLeft,
                doorTextureInfo.UVcolor_upperRight_2,
                doorTextureInfo.UVcolor_upperLeft_1,
                doorTextureInfo.UVcolor_lowerRight_4,
                doorTextureInfo.UVcolor_lowerLeft_3,
                doorTextureInfo.UVnormal_upperRight_2,
                doorTextureInfo.UVnormal_upperLeft_1,
                doorTextureInfo.UVnormal_lowerRight_4,
                doorTextureInfo.UVnormal_lowerLeft_3,
                doorTextureInfo.SpriteSheetId,
                ProgramAlterationId.None);
        }
    }
}
