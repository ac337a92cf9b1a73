/*
 * Keys into TextureManager.TextureMap, grouped by comment into sheets A to D; TunnelSegment looks
 * up its wall, bot and door textures by these keys.
 */
namespace com.prilador.zentunnellite.Textures
{
	public enum TextureId {
		// sheet A
		AmmoBlue,
		Bot1,
		Bot2,
		Bot3,
		BottomConsole,
		GreenGridLaser,
		BotLaserBeam,
		LaserBeam,
		Shield0,
		Shield1,
		Shield2,
		Shield3,
		Shield4,
		Speedneedle,
		TopConsole,
		// sheet B
		Damage,
		GreenFont,
		TileBigSquarePurple,
		TileRecBlue,
		TileRecGreen,
		TileSquareBlue,
		// sheet C
		IceBlue,
		IcePurple,
		// sheet D
		UrbancamoBlue,
		UrbancamoGray,
		UrbancamoGrayGreen,
		
		Last
	};
}
