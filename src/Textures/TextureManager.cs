namespace com.prilador.zentunnellite.Textures
{
    using System;
    using System.Collections.Generic;
    using OpenTK;
    using Utils;
    using System.Xml.Linq;

    /// <summary>
    /// Builds the sprite sheet sizes and the texture table once, on first use of the class, from
    /// the inline description. Positions follow TextureInfo: x grows rightward from the sheet's
    /// left edge, y is the region's top edge counted up from the sheet's bottom, and the region
    /// reaches down by its height. Each normal-map region has the size of its colour region.
    /// </summary>
    public static class TextureManager
    {
        #region Properties

        private static string _xmlData;

        /// <summary> Every TextureId but Last, on the sheet of its group in TextureId. </summary>
        public static Dictionary<TextureId, TextureInfo> TextureMap { get; private set; }

        /// <summary> The size in pixels of each sheet, SheetA to SheetE. </summary>
        public static Dictionary<SpriteSheet, Vector2> SpriteSheetSizeMap { get; private set; }

        #endregion

        #region Constructors

        static TextureManager()
        {
            // Colours lie in the left half of each sheet and normal maps at the same place in the
            // right half, so no two regions overlap. GreenFont holds the glyph table TextureFont
            // reads: x up to 544 and y up to 150 below its top-left corner.
            _xmlData = @"<?xml version=""1.0""?>
            <textures>
                <sheet id=""SheetA"" width=""2048"" height=""2048"" />
                <sheet id=""SheetB"" width=""2048"" height=""1024"" />
                <sheet id=""SheetC"" width=""1024"" height=""256"" />
                <sheet id=""SheetD"" width=""2048"" height=""256"" />
                <sheet id=""SheetE"" width=""512"" height=""512"" />
                <texture id=""TopConsole"" sheet=""SheetA"" x=""0"" y=""2048"" width=""935"" height=""164"" normalx=""1024"" normaly=""2048"" />
                <texture id=""BottomConsole"" sheet=""SheetA"" x=""0"" y=""1880"" width=""935"" height=""164"" normalx=""1024"" normaly=""1880"" />
                <texture id=""Shield0"" sheet=""SheetA"" x=""0"" y=""1712"" width=""207"" height=""209"" normalx=""1024"" normaly=""1712"" />
                <texture id=""Shield1"" sheet=""SheetA"" x=""208"" y=""1712"" width=""207"" height=""209"" normalx=""1232"" normaly=""1712"" />
                <texture id=""Shield2"" sheet=""SheetA"" x=""416"" y=""1712"" width=""207"" height=""209"" normalx=""1440"" normaly=""1712"" />
                <texture id=""Shield3"" sheet=""SheetA"" x=""624"" y=""1712"" width=""207"" height=""209"" normalx=""1648"" normaly=""1712"" />
                <texture id=""Speedneedle"" sheet=""SheetA"" x=""832"" y=""1712"" width=""33"" height=""61"" normalx=""1856"" normaly=""1712"" />
                <texture id=""AmmoBlue"" sheet=""SheetA"" x=""866"" y=""1712"" width=""25"" height=""17"" normalx=""1890"" normaly=""1712"" />
                <texture id=""Shield4"" sheet=""SheetA"" x=""0"" y=""1500"" width=""207"" height=""209"" normalx=""1024"" normaly=""1500"" />
                <texture id=""Bot1"" sheet=""SheetA"" x=""208"" y=""1500"" width=""128"" height=""128"" normalx=""1232"" normaly=""1500"" />
                <texture id=""Bot2"" sheet=""SheetA"" x=""337"" y=""1500"" width=""128"" height=""128"" normalx=""1361"" normaly=""1500"" />
                <texture id=""Bot3"" sheet=""SheetA"" x=""466"" y=""1500"" width=""128"" height=""128"" normalx=""1490"" normaly=""1500"" />
                <texture id=""GreenGridLaser"" sheet=""SheetA"" x=""595"" y=""1500"" width=""256"" height=""256"" normalx=""1619"" normaly=""1500"" />
                <texture id=""BotLaserBeam"" sheet=""SheetA"" x=""852"" y=""1500"" width=""128"" height=""32"" normalx=""1876"" normaly=""1500"" />
                <texture id=""LaserBeam"" sheet=""SheetA"" x=""852"" y=""1464"" width=""128"" height=""32"" normalx=""1876"" normaly=""1464"" />
                <texture id=""Damage"" sheet=""SheetB"" x=""0"" y=""1024"" width=""935"" height=""164"" normalx=""1024"" normaly=""1024"" />
                <texture id=""GreenFont"" sheet=""SheetB"" x=""0"" y=""856"" width=""544"" height=""150"" normalx=""1024"" normaly=""856"" />
                <texture id=""TileBigSquarePurple"" sheet=""SheetB"" x=""0"" y=""700"" width=""256"" height=""256"" normalx=""1024"" normaly=""700"" />
                <texture id=""TileRecBlue"" sheet=""SheetB"" x=""256"" y=""700"" width=""256"" height=""256"" normalx=""1280"" normaly=""700"" />
                <texture id=""TileRecGreen"" sheet=""SheetB"" x=""512"" y=""700"" width=""256"" height=""256"" normalx=""1536"" normaly=""700"" />
                <texture id=""TileSquareBlue"" sheet=""SheetB"" x=""768"" y=""700"" width=""256"" height=""256"" normalx=""1792"" normaly=""700"" />
                <texture id=""IceBlue"" sheet=""SheetC"" x=""0"" y=""256"" width=""256"" height=""256"" normalx=""512"" normaly=""256"" />
                <texture id=""IcePurple"" sheet=""SheetC"" x=""256"" y=""256"" width=""256"" height=""256"" normalx=""768"" normaly=""256"" />
                <texture id=""UrbancamoBlue"" sheet=""SheetD"" x=""0"" y=""256"" width=""256"" height=""256"" normalx=""1024"" normaly=""256"" />
                <texture id=""UrbancamoGray"" sheet=""SheetD"" x=""256"" y=""256"" width=""256"" height=""256"" normalx=""1280"" normaly=""256"" />
                <texture id=""UrbancamoGrayGreen"" sheet=""SheetD"" x=""512"" y=""256"" width=""256"" height=""256"" normalx=""1536"" normaly=""256"" />
            </textures>";

            SpriteSheetSizeMap = new Dictionary<SpriteSheet, Vector2>();
            TextureMap = new Dictionary<TextureId, TextureInfo>();

            XDocument doc = XDocument.Parse(_xmlData);
            // Sheets come first, so every texture below finds the size of its sheet.
            foreach (XElement element in doc.Root.Elements("sheet"))
            {
                SpriteSheet sheet = (SpriteSheet)Enum.Parse(typeof(SpriteSheet), XmlUtil.GetStringFromXml(element, "id"));
                SpriteSheetSizeMap.Add(sheet, new Vector2(XmlUtil.GetIntFromXml(element, "width"), XmlUtil.GetIntFromXml(element, "height")));
            }
            foreach (XElement element in doc.Root.Elements("texture"))
            {
                TextureId id = (TextureId)Enum.Parse(typeof(TextureId), XmlUtil.GetStringFromXml(element, "id"));
                SpriteSheet sheet = (SpriteSheet)Enum.Parse(typeof(SpriteSheet), XmlUtil.GetStringFromXml(element, "sheet"));
                Vector2 size = new Vector2(XmlUtil.GetIntFromXml(element, "width"), XmlUtil.GetIntFromXml(element, "height"));

                TextureMap.Add(id, new TextureInfo() { SpriteSheetId = sheet, TopLeftColorPos = new Vector2(XmlUtil.GetIntFromXml(element, "x"), XmlUtil.GetIntFromXml(element, "y")), TopLeftNormalPos = new Vector2(XmlUtil.GetIntFromXml(element, "normalx"), XmlUtil.GetIntFromXml(element, "normaly")), SizeColor = size, SizeNormal = size, SpriteSheetSize = SpriteSheetSizeMap[sheet] });
            }
        }

        #endregion
    }
}
