/*
 * Builds lit, textured wall quads. GetWall turns four corners into two triangles (six vertices).
 * All six share one flat normal, tangent and bitangent, computed from the first three corners.
 * GetTangent solves position differences against UV differences to find the direction of
 * increasing U, then makes it perpendicular to the normal and stores a handedness sign in W.
 * GetBitangent uses that sign to orient normal × tangent.
 */
using OpenTK;
using com.prilador.zentunnellite.Textures;
using System.Collections.Generic;

namespace com.prilador.zentunnellite.Utils
{
	public static class TunnelUtil
	{
		public static List<Vertex> GetWall(Vector3 pos1, Vector3 pos2, Vector3 pos3, Vector3 pos4,
			Vector2 uv1, Vector2 uv2, Vector2 uv3, Vector2 uv4,
			Vector2 uvNormalTexture1, Vector2 uvNormalTexture2, Vector2 uvNormalTexture3, Vector2 uvNormalTexture4,
		    SpriteSheet spriteSheetId,
		    ProgramAlterationId programAlterationFlag = ProgramAlterationId.None)
		{	
			List<Vertex> verts = new List<Vertex>();
			// The frame comes from pos1 to pos3 only, so a non-planar quad gets the first
			// triangle's normal on both triangles.
			Vector3 normal = TunnelUtil.GetNormal(pos1, pos2, pos3);
			Vector4 tangent = TunnelUtil.GetTangent(pos1, pos2, pos3, uv1, uv2, uv3, normal);
			Vector3 bitangent = TunnelUtil.GetBitangent(normal, tangent);
			// The triangles are (1,2,3) and (3,2,4). pos1–pos2 and pos3–pos4 are opposite edges
			// and pos2–pos3 is the shared diagonal, which both triangles cross in opposite
			// directions, keeping their winding the same.
			verts.Add(NewVertex(pos1, uv1, uvNormalTexture1, normal, tangent.Xyz, bitangent, spriteSheetId, programAlterationFlag));
			verts.Add(NewVertex(pos2, uv2, uvNormalTexture2, normal, tangent.Xyz, bitangent, spriteSheetId, programAlterationFlag));
			verts.Add(NewVertex(pos3, uv3, uvNormalTexture3, normal, tangent.Xyz, bitangent, spriteSheetId, programAlterationFlag));
			verts.Add(NewVertex(pos3, uv3, uvNormalTexture3, normal, tangent.Xyz, bitangent, spriteSheetId, programAlterationFlag));
			verts.Add(NewVertex(pos2, uv2, uvNormalTexture2, normal, tangent.Xyz, bitangent, spriteSheetId, programAlterationFlag));
			verts.Add(NewVertex(pos4, uv4, uvNormalTexture4, normal, tangent.Xyz, bitangent, spriteSheetId, programAlterationFlag));
			
			return verts;
		}
		/// <summary>
		/// The enum ids are cast to int and then stored in float fields of Vertex.
		/// </summary>
		public static Vertex NewVertex (Vector3 pos,
			Vector2 uv, Vector2 uvNormalTexture, Vector3 normal, Vector3 tangent, Vector3 bitangent,
		    SpriteSheet spriteSheetId,
			ProgramAlterationId programAlterationFlag = ProgramAlterationId.None) {
			return new Vertex()
			{ 
				PosX = pos.X, PosY = pos.Y, PosZ = pos.Z, 
				ColorU = uv.X, ColorV = uv.Y,
				NormalU = uvNormalTexture.X, NormalV = uvNormalTexture.Y,
				NormalX = normal.X, NormalY = normal.Y, NormalZ = normal.Z,
				TangentX = tangent.X, TangentY = tangent.Y, TangentZ = tangent.Z,
				BitangentX = bitangent.X, BitangentY = bitangent.Y, BitangentZ = bitangent.Z,
				SpriteSheetId = (int)spriteSheetId,
				ProgramAlterationFlag = (int)programAlterationFlag
			};
		}
		/// <summary>
		/// Returns the normalised (l - offset) × (r - offset), so swapping l and r flips it.
		/// Example: offset (0,0,0), l (1,0,0) and r (0,1,0) give (0,0,1). Collinear points give a
		/// zero cross product, which cannot be normalised to a unit vector.
		/// </summary>
		public static Vector3 GetNormal(Vector3 offset, Vector3 l, Vector3 r)
		{
			Vector3 ol = l - offset;
			Vector3 or = r - offset;
			ol.Normalize();
			or.Normalize();
			Vector3 n = Vector3.Cross(ol, or);
			n.Normalize();
			return n;
		}
		/// <returns>Tangent</returns>
		public static Vector4 GetTangent(Vector3 v1, Vector3 v2, Vector3 v3, Vector2 w1, Vector2 w2, Vector2 w3, Vector3 normal)
		{
  		    float x1 = v2.X - v1.X;
		    float x2 = v3.X - v1.X;
		    float y1 = v2.Y - v1.Y;
		    float y2 = v3.Y - v1.Y;
		    float z1 = v2.Z - v1.Z;
		    float z2 = v3.Z - v1.Z;
		    
		    float s1 = w2.X - w1.X;
		    float s2 = w3.X - w1.X;
		    float t1 = w2.Y - w1.Y;
		    float t2 = w3.Y - w1.Y;
		    
		    // r is the inverse of the UV determinant; repeated or collinear UVs make the
		    // determinant zero.
		    float r = 1f / (s1 * t2 - s2 * t1);
		    // sdir is the object-space direction in which U increases across the triangle, and
		    // tdir the direction in which V increases.
		    Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
		    Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);
			
		    // Gram-Schmidt orthogonalize
		    Vector3 tangent = (sdir - normal * Vector3.Dot(normal, sdir));
		    tangent.Normalize();
		    
		    // Calculate handedness
		    float handedness = Vector3.Dot(Vector3.Cross(normal, sdir), tdir) < 0f ? -1f : 1f;
			
		    // W is -1 when the UV mapping is mirrored relative to the normal, otherwise +1.
		    return new Vector4(tangent.X, tangent.Y, tangent.Z, handedness);
		}
		/// <summary>
		/// Multiplying by W makes the result lie on the same side as tdir for both mirrored and
		/// unmirrored UVs.
		/// </summary>
		public static Vector3 GetBitangent(Vector3 normal, Vector4 tangent)
		{
			return Vector3.Cross(normal, tangent.Xyz) * tangent.W;
		}
	}
}
