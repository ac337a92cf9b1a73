namespace com.prilador.zentunnellite.Textures
{
	/// <summary>
	/// Count is not a sheet; it gives the number of sheets.
	/// </summary>
	public enum SpriteSheet {
		SheetA,
		SheetB,
		SheetC,
		SheetD,
		SheetE,
		Count,
	};
}
