/*
 * Represents a flat textured quad lying in the X–Z plane at a fixed Y and turns it into vertices
 * each frame. The constructor stores the untransformed corners, taking position as the bottom-left
 * corner, size.X along X and size.Y along Z. Each GetNextVertexBatch call rotates those corners
 * about the Y axis around a pivot and moves them by the ship position. It then passes them, with
 * the texture's UV corners and sprite sheet, to TunnelUtil.GetWall.
 */
using System.Collections.Generic;
using OpenTK;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;

namespace com.prilador.zentunnellite.Console
{
	public class Decal
	{
	    /// <summary>
	    /// Untransformed corners set by the constructor; the plain-named fields below hold the most
	    /// recent transformed copy.
	    /// </summary>
	    Vector3 _iTopLeftDecal;
		Vector3 _iTopRightDecal;
		Vector3 _iBottomLeftDecal;
		Vector3 _iBottomRightDecal;

		Vector3 _topLeftDecal;
		Vector3 _topRightDecal;
		Vector3 _bottomLeftDecal;
		Vector3 _bottomRightDecal;

		TextureInfo _decalTextureInfo;
		ProgramAlterationId _programAlterationId;

		public Decal(Vector3 position, Vector2 size, TextureInfo textureInfo, ProgramAlterationId programAlterationId = ProgramAlterationId.None)
		{
			_iTopLeftDecal = new Vector3(position.X, position.Y, position.Z + size.Y);
			_iTopRightDecal = new Vector3(position.X + size.X, position.Y, position.Z + size.Y);
			_iBottomLeftDecal = new Vector3(position.X, position.Y, position.Z);
			_iBottomRightDecal = new Vector3(position.X + size.X, position.Y, position.Z);
			_decalTextureInfo = textureInfo;
			_programAlterationId = programAlterationId;	
		}

		/// <summary>
		/// Each call starts from the stored corners, so rotations never build up between frames.
		/// </summary>
		public List<Vertex> GetNextVertexBatch(Vector3 shipPosition, Vector3 rotationOrigin, float roatationDegree)
		{
			GeneratePoints(shipPosition, rotationOrigin, roatationDegree);
			List<Vertex> wall = new List<Vertex>();

			wall.AddRange(TunnelUtil.GetWall(_topRightDecal, _topLeftDecal, _bottomRightDecal, _bottomLeftDecal,
			                                 _decalTextureInfo.UVcolor_upperRight_2, _decalTextureInfo.UVcolor_upperLeft_1,
			                                 _decalTextureInfo.UVcolor_lowerRight_4, _decalTextureInfo.UVcolor_lowerLeft_3,
			                                 _decalTextureInfo.UVnormal_upperRight_2, _decalTextureInfo.UVnormal_upperLeft_1,
			                                 _decalTextureInfo.UVnormal_lowerRight_4, _decalTextureInfo.UVnormal_lowerLeft_3,
			                                 _decalTextureInfo.SpriteSheetId,
			                                  _programAlterationId));
			return wall;
		}

		private void GeneratePoints(Vector3 shipPosition, Vector3 rotationOrigin, float roatationDegree)
		{
			List<Vector3> points = new List<Vector3> {_iBottomLeftDecal, _iBottomRightDecal, _iTopLeftDecal, _iTopRightDecal};
			List<Vector3> points2 = new List<Vector3>();

			foreach( Vector3 p in points)
			{
				// Degrees become radians here; for example, 90 becomes π/2. Rotating about Y keeps
				// the quad in its X–Z plane, turning it like a dial.
				Matrix4 rot =  Matrix4.CreateRotationY(MathHelper.TwoPi * roatationDegree / 360f);
				// Each corner is shifted so the pivot sits at the origin, rotated, shifted back,
				// and then offset by the ship position. Only the first three components of the
				// transformed vector are kept.
				points2.Add(Vector3.Add(Vector3.Add(Vector3.Transform(Vector3.Add(p, -rotationOrigin), rot).Xyz, rotationOrigin), shipPosition));

			}

			// Indices follow the order of the points list built above.
			_bottomLeftDecal = points2[0];
			_bottomRightDecal = points2[1];
			_topLeftDecal = points2[2];
			_topRightDecal = points2[3];
		}
	}
}
