/*
 * Builds a per-character table of glyph rectangles inside the GreenFont region of a sprite sheet
 * and turns strings into textured quads. A static constructor parses an embedded XML glyph table
 * once, offsets each glyph's pixel position from the font region's top-left corner, and stores the
 * result in FontTextureMap. GetVertexBatchString walks the text, asks GetVertexBatchCharacter for
 * one scaled quad per known character, and moves the pen right by that quad's width. The
 * constructor reads TextureManager's maps, so they must already hold the GreenFont entry and its
 * sheet size when TextureFont is first touched.
 */
namespace com.prilador.zentunnellite.Textures
{
    using System.Collections.Generic;
    using OpenTK;
    using Utils;
    using System.Xml.Linq;

    /// <summary>
    /// All state lives in static members filled by the type initializer, and a failure there (such
    /// as a missing map key) surfaces as a TypeInitializationException on this and every later
    /// access.
    /// </summary>
    public static class TextureFont
    {
        #region Properties

        /// <summary>
        /// Glyph height in sheet pixels, applied to every character in place of the XML height
        /// attribute; because SizeColor.Y always equals this value, GetVertexBatchCharacter's scale
        /// is effectively the requested height divided by 18.
        /// </summary>
        private static float FontHeight = 18f;

        /// <summary>
        /// Raw glyph table, read only by the static constructor.
        /// </summary>
        private static string _xmlData;

        /// <summary>
        /// Character-to-rectangle lookup filled once by the static constructor; the setter is
        /// public, so replacing or editing the dictionary changes what every later string lookup
        /// sees.
        /// </summary>
        public static Dictionary<char, TextureInfo> FontTextureMap { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once, before the first use of TextureFont; the base GreenFont data must be fetched
        /// before any glyph can be positioned, so the order of these steps matters.
        /// </summary>
        static TextureFont()
        {
            // Each char element gives a character code as id and the glyph's pixel rectangle
            // relative to the font region; only id, x, y and width are read below.
            _xmlData = @"<?xml version=""1.0""?>
            <font>
                <char id=""32"" x=""490"" y=""75"" width=""6"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""4"" page=""0"" chnl=""15"" />
                <char id=""33"" x=""497"" y=""75"" width=""6"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""4"" page=""0"" chnl=""15"" />
                <char id=""34"" x=""331"" y=""75"" width=""9"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""7"" page=""0"" chnl=""15"" />
                <char id=""35"" x=""431"" y=""0"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""36"" x=""155"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""37"" x=""52"" y=""0"" width=""15"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""13"" page=""0"" chnl=""15"" />
                <char id=""38"" x=""190"" y=""0"" width=""13"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""11"" page=""0"" chnl=""15"" />
                <char id=""39"" x=""539"" y=""0"" width=""5"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""3"" page=""0"" chnl=""15"" />
                <char id=""40"" x=""467"" y=""75"" width=""7"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""5"" page=""0"" chnl=""15"" />
                <char id=""41"" x=""395"" y=""75"" width=""7"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""5"" page=""0"" chnl=""15"" />
                <char id=""42"" x=""359"" y=""75"" width=""8"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""6"" page=""0"" chnl=""15"" />
                <char id=""43"" x=""395"" y=""0"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""44"" x=""511"" y=""75"" width=""6"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""4"" page=""0"" chnl=""15"" />
                <char id=""45"" x=""427"" y=""75"" width=""7"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""5"" page=""0"" chnl=""15"" />
                <char id=""46"" x=""504"" y=""75"" width=""6"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""4"" page=""0"" chnl=""15"" />
                <char id=""47"" x=""459"" y=""75"" width=""7"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""5"" page=""0"" chnl=""15"" />
                <char id=""48"" x=""254"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""49"" x=""210"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""50"" x=""276"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""51"" x=""243"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""52"" x=""24"" y=""75"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""53"" x=""265"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""54"" x=""232"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""55"" x=""188"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""56"" x=""166"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""57"" x=""199"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""58"" x=""475"" y=""75"" width=""7"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""5"" page=""0"" chnl=""15"" />
                <char id=""59"" x=""411"" y=""75"" width=""7"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""5"" page=""0"" chnl=""15"" />
                <char id=""60"" x=""36"" y=""75"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""61"" x=""48"" y=""75"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""62"" x=""60"" y=""75"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""63"" x=""72"" y=""75"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""64"" x=""0"" y=""0"" width=""17"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""15"" page=""0"" chnl=""15"" />
                <char id=""65"" x=""130"" y=""0"" width=""14"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""12"" page=""0"" chnl=""15"" />
                <char id=""66"" x=""204"" y=""0"" width=""13"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""11"" page=""0"" chnl=""15"" />
                <char id=""67"" x=""218"" y=""0"" width=""13"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""11"" page=""0"" chnl=""15"" />
                <char id=""68"" x=""232"" y=""0"" width=""13"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""11"" page=""0"" chnl=""15"" />
                <char id=""69"" x=""356"" y=""0"" width=""12"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""10"" page=""0"" chnl=""15"" />
                <char id=""70"" x=""84"" y=""75"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""71"" x=""160"" y=""0"" width=""14"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""12"" page=""0"" chnl=""15"" />
                <char id=""72"" x=""260"" y=""0"" width=""13"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""11"" page=""0"" chnl=""15"" />
                <char id=""73"" x=""532"" y=""75"" width=""6"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""4"" page=""0"" chnl=""15"" />
                <char id=""74"" x=""320"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""75"" x=""115"" y=""0"" width=""14"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""12"" page=""0"" chnl=""15"" />
                <char id=""76"" x=""343"" y=""0"" width=""12"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""10"" page=""0"" chnl=""15"" />
                <char id=""77"" x=""36"" y=""0"" width=""15"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""13"" page=""0"" chnl=""15"" />
                <char id=""78"" x=""246"" y=""0"" width=""13"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""11"" page=""0"" chnl=""15"" />
                <char id=""79"" x=""145"" y=""0"" width=""14"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""12"" page=""0"" chnl=""15"" />
                <char id=""80"" x=""330"" y=""0"" width=""12"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""10"" page=""0"" chnl=""15"" />
                <char id=""81"" x=""175"" y=""0"" width=""14"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""12"" page=""0"" chnl=""15"" />
                <char id=""82"" x=""100"" y=""0"" width=""14"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""12"" page=""0"" chnl=""15"" />
                <char id=""83"" x=""382"" y=""0"" width=""12"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""10"" page=""0"" chnl=""15"" />
                <char id=""84"" x=""108"" y=""75"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""85"" x=""316"" y=""0"" width=""13"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""11"" page=""0"" chnl=""15"" />
                <char id=""86"" x=""302"" y=""0"" width=""13"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""11"" page=""0"" chnl=""15"" />
                <char id=""87"" x=""18"" y=""0"" width=""17"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""15"" page=""0"" chnl=""15"" />
                <char id=""88"" x=""288"" y=""0"" width=""13"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""11"" page=""0"" chnl=""15"" />
                <char id=""89"" x=""274"" y=""0"" width=""13"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""11"" page=""0"" chnl=""15"" />
                <char id=""90"" x=""369"" y=""0"" width=""12"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""10"" page=""0"" chnl=""15"" />
                <char id=""91"" x=""435"" y=""75"" width=""7"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""5"" page=""0"" chnl=""15"" />
                <char id=""92"" x=""443"" y=""75"" width=""7"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""5"" page=""0"" chnl=""15"" />
                <char id=""93"" x=""451"" y=""75"" width=""7"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""5"" page=""0"" chnl=""15"" />
                <char id=""94"" x=""120"" y=""75"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""95"" x=""132"" y=""75"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""96"" x=""403"" y=""75"" width=""7"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""5"" page=""0"" chnl=""15"" />
                <char id=""97"" x=""287"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""98"" x=""407"" y=""0"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""99"" x=""309"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""100"" x=""419"" y=""0"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""101"" x=""144"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""102"" x=""368"" y=""75"" width=""8"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""6"" page=""0"" chnl=""15"" />
                <char id=""103"" x=""443"" y=""0"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""104"" x=""455"" y=""0"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""105"" x=""483"" y=""75"" width=""6"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""4"" page=""0"" chnl=""15"" />
                <char id=""106"" x=""419"" y=""75"" width=""7"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""5"" page=""0"" chnl=""15"" />
                <char id=""107"" x=""298"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""108"" x=""525"" y=""75"" width=""6"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""4"" page=""0"" chnl=""15"" />
                <char id=""109"" x=""84"" y=""0"" width=""15"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""13"" page=""0"" chnl=""15"" />
                <char id=""110"" x=""467"" y=""0"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""111"" x=""479"" y=""0"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""112"" x=""491"" y=""0"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""113"" x=""503"" y=""0"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""114"" x=""386"" y=""75"" width=""8"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""6"" page=""0"" chnl=""15"" />
                <char id=""115"" x=""221"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""116"" x=""377"" y=""75"" width=""8"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""6"" page=""0"" chnl=""15"" />
                <char id=""117"" x=""515"" y=""0"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""118"" x=""527"" y=""0"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""119"" x=""68"" y=""0"" width=""15"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""13"" page=""0"" chnl=""15"" />
                <char id=""120"" x=""0"" y=""75"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""121"" x=""12"" y=""75"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
                <char id=""122"" x=""177"" y=""75"" width=""10"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""8"" page=""0"" chnl=""15"" />
                <char id=""123"" x=""341"" y=""75"" width=""8"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""6"" page=""0"" chnl=""15"" />
                <char id=""124"" x=""518"" y=""75"" width=""6"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""4"" page=""0"" chnl=""15"" />
                <char id=""125"" x=""350"" y=""75"" width=""8"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""6"" page=""0"" chnl=""15"" />
                <char id=""126"" x=""96"" y=""75"" width=""11"" height=""74"" xoffset=""-1"" yoffset=""-1"" xadvance=""9"" page=""0"" chnl=""15"" />
            </font>";

            // The dictionary is created before parsing so entries can be added; Add throws
            // ArgumentException if the table repeats an id.
            FontTextureMap = new Dictionary<char, TextureInfo>();

            // Throws KeyNotFoundException if TextureManager has not yet registered GreenFont,
            // which aborts type initialization.
            TextureInfo baseTextureData = TextureManager.TextureMap[TextureId.GreenFont];

            // The font region's top-left corner in sheet pixels; each glyph's x is added to it and
            // its y subtracted from it.
            Vector2 topLeftColorPos = baseTextureData.TopLeftColorPos;
            // The normal-map position and size are shared by every glyph, so all characters sample
            // the same normal rectangle, namely the whole font region, rather than their own
            // glyph.
            Vector2 topLeftNormalPos = baseTextureData.TopLeftNormalPos;
            Vector2 normalSize = baseTextureData.SizeNormal;
            SpriteSheet spriteSheetId = baseTextureData.SpriteSheetId;
            // The sheet dimensions are copied into every glyph so that TextureInfo can convert
            // pixels to UVs without consulting TextureManager again.
            Vector2 spriteSheetSize = TextureManager.SpriteSheetSizeMap[spriteSheetId];

            // XDocument.Parse throws XmlException on malformed data; every child element of the
            // root is treated as a glyph, whatever its name.
            XDocument doc = XDocument.Parse(_xmlData);
            foreach (XElement element in doc.Root.Elements())
            {
                // The id is later cast to char, so it is stored as a single UTF-16 code unit.
                int id = XmlUtil.GetIntFromXml(element, "id");

                int x = XmlUtil.GetIntFromXml(element, "x");
                // One is added to the row, so a glyph listed at y=75 is placed as if it started at
                // row 76 below the region's top edge.
                int y = 1+XmlUtil.GetIntFromXml(element, "y");
                int width = XmlUtil.GetIntFromXml(element, "width");
                // The XML height is ignored and FontHeight is used instead, so every glyph gets
                // the same SizeColor.Y.
                float height = FontHeight;

                // Example: id 65 with x=130, y=0 and width=14 gives TopLeftColorPos = (base.X +
                // 130, base.Y - 1) and SizeColor = (14, 18). Y is subtracted because sheet Y grows
                // upward here, which matches TextureInfo, where lower edges are TopLeft.Y minus
                // height.
                FontTextureMap.Add((char)id, new TextureInfo() { SpriteSheetId = spriteSheetId, TopLeftColorPos = new Vector2(topLeftColorPos.X + x, topLeftColorPos.Y - y), TopLeftNormalPos = topLeftNormalPos, SizeColor = new Vector2(width, height), SizeNormal = normalSize, SpriteSheetSize = spriteSheetSize });
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lays characters left to right along X from position, scales each glyph to the given
        /// height, and returns the concatenated vertices of all quads. An empty string yields an
        /// empty list, a null string throws on enumeration, and characters missing from
        /// FontTextureMap add neither vertices nor spacing.
        /// </summary>
        public static List<Vertex> GetVertexBatchString(string text, Vector3 position, float height)
        {
            // A fresh list is returned on each call, so callers own it and may modify it freely.
            List<Vertex> result = new List<Vertex>();

            // Iteration follows the string's UTF-16 code units, so each char is looked up on its
            // own.
            foreach (char character in text)
            {
                // Receives the scaled quad width, which serves as the advance; the XML xadvance
                // value plays no part in spacing.
                float addWidth = 0;
                result.AddRange(TextureFont.GetVertexBatchCharacter(character, position, height, out addWidth));

                // Only X moves, so the whole string stays on one line at fixed Y and Z. Example:
                // at height 9, an 18-pixel glyph 14 wide shifts the next character by 7.
                position = new Vector3(position.X + addWidth, position.Y, position.Z);
            }

            return result;
        }

        /// <summary>
        /// Produces one quad for a glyph, or an empty list with addWidth 0 when the character has
        /// no entry; the out value must be set on both paths, hence the early assignment.
        /// </summary>
        private static List<Vertex> GetVertexBatchCharacter(char character, Vector3 position, float height, out float addWidth)
        {
            addWidth = 0;
            List<Vertex> result = new List<Vertex>();

            TextureInfo textureInfo;
            // TryGetValue keeps unknown characters from throwing, so they silently render as
            // nothing.
            if (TextureFont.FontTextureMap.TryGetValue(character, out textureInfo))
            {
                // scale
                float heightScale = height / textureInfo.SizeColor.Y;
                // Scaling both axes by the same factor keeps the glyph's aspect ratio; for
                // example, a 14x18 glyph at height 36 becomes 28x36.
                Vector2 scaled_texture_size = textureInfo.SizeColor * heightScale;

                // The scaled width is reported back so the caller can advance the pen by exactly
                // the width this quad covers.
                addWidth = scaled_texture_size.X;

                // The quad lies in the X-Z plane at constant Y: X carries the width and Z the
                // height, with position as the lower-left corner.
                Vector3 upperLeft_1 = new Vector3(position.X, position.Y, position.Z + scaled_texture_size.Y);
                Vector3 upperRight_2 = new Vector3(position.X + scaled_texture_size.X, position.Y, position.Z + scaled_texture_size.Y);
                Vector3 lowerLeft_3 = new Vector3(position.X, position.Y, position.Z);
                Vector3 lowerRight_4 = new Vector3(position.X + scaled_texture_size.X, position.Y, position.Z);

                // Corners and their UVs are passed in matching order (upper right, upper left,
                // lower right, lower left), and reordering one set without the other would map the
                // glyph incorrectly. Color UVs cover the glyph's own rectangle, normal UVs cover
                // the shared font region, and the quad is tagged IgnoreLight.
                result.AddRange(TunnelUtil.GetWall(
                    upperRight_2,
                    upperLeft_1,
                    lowerRight_4,
                    lowerLeft_3,
                    textureInfo.UVcolor_upperRight_2,
                    textureInfo.UVcolor_upperLeft_1,
                    textureInfo.UVcolor_lowerRight_4,
                    textureInfo.UVcolor_lowerLeft_3,
                    textureInfo.UVnormal_upperRight_2,
                    textureInfo.UVnormal_upperLeft_1,
                    textureInfo.UVnormal_lowerRight_4,
                    textureInfo.UVnormal_lowerLeft_3,
                    textureInfo.SpriteSheetId,
                    ProgramAlterationId.IgnoreLight
                    ));

            }

            // This is empty when the character was not found, which GetVertexBatchString relies on
            // to skip the character.
            return result;
        }

        #endregion
    }
}
