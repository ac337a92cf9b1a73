/*
 * Generates a tunnel one piece at a time. Each GetNextWallVertexBatch call first records the
 * current cross-section rectangle. It then shifts the rectangle's centre and size by random
 * amounts, clamps them to the Min/Max limits, and advances PosY by one segment length. It returns
 * four walls joining the old rectangle to the new one. The door and bot batches read the rectangle
 * at the current PosY, which is the far end of the last wall piece. Before any wall batch, they
 * use whatever values the caller set on the properties.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;

namespace com.prilador.zentunnellite.Tunnels {
	public class TunnelSegment {
		public float MinHeight {get; set;}
		public float MinWidth {get; set;}
		public float MaxHeight {get; set;}
		public float MaxWidth {get; set;}

		/// <summary>
		/// These limits bound the rectangle's edges, not its centre: the centre is pushed back so
		/// that CenterX ± Width/2 stays within MinCenterX..MaxCenterX, and likewise for Z.
		/// </summary>
		public float MinCenterX {get; set;}
		public float MaxCenterX {get; set;}
		/// <summary>
		/// CenterX, CenterZ, Width, Height and PosY describe the current far end and are changed by
		/// each wall batch.
		/// </summary>
		public float CenterX {get; set;}
		public float MinCenterZ {get; set;}
		public float MaxCenterZ {get; set;}
		public float CenterZ {get; set;}
		public float Width {get; set;}
		public float Height {get; set;}
		public float PosY {get; set;}
		
		private TextureInfo _tileTextureInfo;
		private TextureInfo _botTextureInfo;
		private TextureInfo _doorTextureInfo;
		
		/// <summary>
		/// All three lookups run here, so TextureManager.TextureMap must already hold these keys
		/// when a segment is created.
		/// </summary>
		public TunnelSegment (TextureId wallTextureId) {
			_tileTextureInfo = TextureManager.TextureMap[wallTextureId];
			_botTextureInfo = TextureManager.TextureMap[TextureId.Bot1];
			_doorTextureInfo = TextureManager.TextureMap[TextureId.GreenGridLaser];
		}
		public List<Vertex> GetNextWallVertexBatch (float variation, float upDownVariation, float segmentLength) {
			List<Vertex> verts = new List<Vertex>();
			OpenTK.Vector3 pos1;
			OpenTK.Vector3 pos2;
			OpenTK.Vector3 pos3;
			OpenTK.Vector3 pos4;
			OpenTK.Vector3 pos5;
			OpenTK.Vector3 pos6;
			OpenTK.Vector3 pos7;
			OpenTK.Vector3 pos8;
			
			float lowerZ;
			float upperZ;
			float leftX;
			float rightX;
			float posY;
			
			// The edges are captured before the random step, so they form the near end of the
			// piece built by this call.
			lowerZ = CenterZ - Height/2;
			upperZ = CenterZ + Height/2;
			leftX = CenterX - Width/2;
			rightX = CenterX + Width/2;
			posY = PosY;
			
			// Each step is uniform in (-v, v]: NextDouble is in [0, 1), so v - 2v·r runs from v
			// down to just above -v. With variation 3 and r = 0.25, CenterX moves by 3 - 1.5 =
			// +1.5.
			CenterX += (float)(variation - 2 * variation * WorldData.Rand.NextDouble());
			Width += (float)(variation - 2 * variation * WorldData.Rand.NextDouble());
			// Max is applied last, so Max wins if Min exceeds it. Example: with MinWidth 12 and
			// MaxWidth 36, a Width of 38 becomes 36 and a Width of 10 becomes 12.
			Width = Math.Min(Math.Max(Width, MinWidth), MaxWidth);
			CenterZ += (float)(upDownVariation - 2 * upDownVariation * WorldData.Rand.NextDouble());
			Height += (float)(upDownVariation - 2 * upDownVariation * WorldData.Rand.NextDouble());
			Height = Math.Min(Math.Max(Height, MinHeight), MaxHeight);

			// Only one side is corrected per axis, so the edges end up inside the bounds only when
			// Width fits within MaxCenterX - MinCenterX. Example: MinCenterX -20, Width 24 and
			// CenterX -10 give a left edge of -22, so CenterX becomes -8.
			if (CenterX - Width/2 < MinCenterX) {
				CenterX = MinCenterX + Width/2;
			} else if (CenterX + Width/2 > MaxCenterX) {
				CenterX = MaxCenterX - Width/2;
			}
			if (CenterZ - Height/2 < MinCenterZ) {
				CenterZ = MinCenterZ + Height/2;
			} else if (CenterZ + Height/2 > MaxCenterZ) {
				CenterZ = MaxCenterZ - Height/2;
			}
			
			// The new PosY is both the far end of this piece and the near end of the next call's
			// piece, so consecutive batches join without gaps.
			PosY += segmentLength;

			float lowerZ2;
			float upperZ2;
			float leftX2;
			float rightX2;
			float posY2;
			
			lowerZ2 = CenterZ - Height/2;
			upperZ2 = CenterZ + Height/2;
			leftX2 = CenterX - Width/2;
			rightX2 = CenterX + Width/2;
			posY2 = PosY;
			
			// Odd-numbered positions are the near rectangle and even-numbered ones the far
			// rectangle. Both are ordered upper-left, upper-right, lower-right, lower-left, so
			// each consecutive pair walks around the cross-section.
			pos1 = new OpenTK.Vector3(leftX, posY, upperZ);
			pos2 = new OpenTK.Vector3(leftX2, posY2, upperZ2);
			pos3 = new OpenTK.Vector3(rightX, posY, upperZ);
			pos4 = new OpenTK.Vector3(rightX2, posY2, upperZ2);
			
			pos5 = new OpenTK.Vector3(rightX, posY, lowerZ);
			pos6 = new OpenTK.Vector3(rightX2, posY2, lowerZ2);
			pos7 = new OpenTK.Vector3(leftX, posY, lowerZ);
			pos8 = new OpenTK.Vector3(leftX2, posY2, lowerZ2);
			
			// The four walls are top (upper Z), right, bottom and left. Each wall is built from
			// two adjacent corners at both ends, and the last one wraps from pos7/pos8 back to
			// pos1/pos2. Every wall gets the same tile UVs, giving 4 × 6 = 24 vertices per call.
			verts.AddRange(TunnelUtil.GetWall(pos1, pos2, pos3, pos4, 
					_tileTextureInfo.UVcolor_upperLeft_1, _tileTextureInfo.UVcolor_upperRight_2, _tileTextureInfo.UVcolor_lowerLeft_3, _tileTextureInfo.UVcolor_lowerRight_4,
					_tileTextureInfo.UVnormal_upperLeft_1, _tileTextureInfo.UVnormal_upperRight_2, _tileTextureInfo.UVnormal_lowerLeft_3, _tileTextureInfo.UVnormal_lowerRight_4,
			        _tileTextureInfo.SpriteSheetId));
			verts.AddRange(TunnelUtil.GetWall(pos3, pos4, pos5, pos6, 
					_tileTextureInfo.UVcolor_upperLeft_1, _tileTextureInfo.UVcolor_upperRight_2, _tileTextureInfo.UVcolor_lowerLeft_3, _tileTextureInfo.UVcolor_lowerRight_4,
					_tileTextureInfo.UVnormal_upperLeft_1, _tileTextureInfo.UVnormal_upperRight_2, _tileTextureInfo.UVnormal_lowerLeft_3, _tileTextureInfo.UVnormal_lowerRight_4,
			        _tileTextureInfo.SpriteSheetId));
			verts.AddRange(TunnelUtil.GetWall(pos5, pos6, pos7, pos8, 
					_tileTextureInfo.UVcolor_upperLeft_1, _tileTextureInfo.UVcolor_upperRight_2, _tileTextureInfo.UVcolor_lowerLeft_3, _tileTextureInfo.UVcolor_lowerRight_4,
					_tileTextureInfo.UVnormal_upperLeft_1, _tileTextureInfo.UVnormal_upperRight_2, _tileTextureInfo.UVnormal_lowerLeft_3, _tileTextureInfo.UVnormal_lowerRight_4,
			        _tileTextureInfo.SpriteSheetId));
			verts.AddRange(TunnelUtil.GetWall(pos7, pos8, pos1, pos2, 
					_tileTextureInfo.UVcolor_upperLeft_1, _tileTextureInfo.UVcolor_upperRight_2, _tileTextureInfo.UVcolor_lowerLeft_3, _tileTextureInfo.UVcolor_lowerRight_4,
					_tileTextureInfo.UVnormal_upperLeft_1, _tileTextureInfo.UVnormal_upperRight_2, _tileTextureInfo.UVnormal_lowerLeft_3, _tileTextureInfo.UVnormal_lowerRight_4,
			        _tileTextureInfo.SpriteSheetId));
			
			return verts;
		}
		
		/// <summary>
		/// Returns one door covering the full current rectangle at PosY; leftSide and slide are
		/// passed through unchanged.
		/// </summary>
		public List<Door> GetNextDoorBatch (bool leftSide, bool slide) {
			List<Door> doors = new List<Door>();
			
			float lowerZ = CenterZ - Height/2;
			float upperZ = CenterZ + Height/2;
			float leftX = CenterX - Width/2;
			float rightX = CenterX + Width/2;
			float posY = PosY;
			
			doors.Add(new Door() { 
				MaxBottomLeftPos = new Vector3(leftX, posY, lowerZ), 
				MaxBottomRightPos = new Vector3(rightX, posY, lowerZ), 
				MaxTopLeftPos = new Vector3(leftX, posY, upperZ), 
				MaxTopRightPos = new Vector3(rightX, posY, upperZ),
				OnLeft = leftSide,
				Sliding = slide
			});

			return doors;
		}
		
		public List<Bot> GetNextBotBatch (bool leftSide, BotType botType) {
			List<Bot> bots = new List<Bot>();
			
			float lowerZ = CenterZ - Height/2;
			float upperZ = CenterZ + Height/2;
			float leftX = CenterX - Width/2;
			float rightX = CenterX + Width/2;
			// Bots sit 0.7 units before PosY, so they fall inside the last wall piece whenever
			// segmentLength is greater than 0.7.
			float posY = PosY - 0.7f;
			
			Bot bot;
			if (botType == BotType.One) {
				// Bots receive the horizontal edge limits rather than the current rectangle's
				// edges.
				bot = new BotOne(MinCenterX, MaxCenterX);
			} else if (botType == BotType.Two) {
				bot = new BotTwo(MinCenterX, MaxCenterX);
			} else {
				bot = new BotThree(MinCenterX, MaxCenterX);
			}
			bot.MaxBottomLeftPos = new Vector3(leftX, posY, lowerZ);
			bot.MaxBottomRightPos = new Vector3(rightX, posY, lowerZ);
			bot.MaxTopLeftPos = new Vector3(leftX, posY, upperZ);
			bot.MaxTopRightPos = new Vector3(rightX, posY, upperZ);
			bot.OnLeft = leftSide;
			bots.Add(bot);

			return bots;
		}
	}
}
