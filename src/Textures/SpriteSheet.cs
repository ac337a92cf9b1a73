namespace com.prilador.zentunnellite.Textures
{
	/// <summary>
	/// Max is not a sheet; it gives the number of sheets.
	/// </summary>
	public enum SpriteSheet {
		SheetA,
		SheetB,
		SheetC,
		SheetD,
		SheetE,
		Max,
	};
}
