/*
 * Builds the vertices of a flat strip between two points that faces the camera, used to draw a
 * laser beam. PrepareVerts offsets both ends by half the height, along a direction perpendicular
 * to both the beam and the camera line. It then passes the four corners, with the texture's colour
 * and normal coordinates, to TunnelUtil.GetWall. Verts is null until PrepareVerts runs and is
 * replaced on each call.
 */
using System;
using System.Collections.Generic;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;
using OpenTK;

namespace com.prilador.zentunnellite.Lasers
{
    public class Laser
    {
        public List<Vertex> Verts { get; private set; }

        public Laser()
        {
        }

        public void PrepareVerts(Vector3 startPos, Vector3 endPos, Vector3 cameraPos, float height, TextureInfo textureInfo)
        {
            // The cross product of the beam vector and the start-to-camera vector is perpendicular
            // to both, so the strip's width lies across the view.
            var direction = Vector3.Cross(startPos - endPos, cameraPos - startPos);
            direction.Normalize();
            // Scaling by height / -2 gives an offset of half the height, so the top and bottom
            // edges end up height apart. For example, a height of 0.4 gives an offset of length
            // 0.2.
            direction *= height / -2;

            var topLeft = new Vector3(startPos.X + direction.X, startPos.Y + direction.Y, startPos.Z + direction.Z);
            var topRight = new Vector3(endPos.X + direction.X, endPos.Y + direction.Y, endPos.Z + direction.Z);
            var bottomLeft = new Vector3(startPos.X - direction.X, startPos.Y - direction.Y, startPos.Z - direction.Z);
            var bottomRight = new Vector3(endPos.X - direction.X, endPos.Y - direction.Y, endPos.Z - direction.Z);

            var verts = new List<Vertex>();

            verts.AddRange(TunnelUtil.GetWall(topLeft, topRight, bottomLeft, bottomRight,
                textureInfo.UVcolor_upperLeft_1,
                textureInfo.UVcolor_upperRight_2,
                textureInfo.UVcolor_lowerLeft_3,
                textureInfo.UVcolor_lowerRight_4,
                textureInfo.UVnormal_upperLeft_1,
                textureInfo.UVnormal_upperRight_2,
                textureInfo.UVnormal_lowerLeft_3,
                textureInfo.UVnormal_lowerRight_4,
                textureInfo.SpriteSheetId, ProgramAlterationId.IgnoreLight));

            Verts = verts;
        }
    }
}
