/*
 * Checks the static texture tables and sheet images against each other. Each texture id must
 * belong to the sheet implied by its place in the enum, with colour and normal UV rectangles
 * inside 0..1, non-empty, and not overlapping any other rectangle on the same sheet. Font glyph
 * rectangles must sit inside the GreenFont region. Each sheet's PNG must have the pixel size
 * recorded for that sheet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.prilador.zentunnellite.Textures;
using OpenTK;
using Xunit;

namespace Game.Tests
{
    public class TextureTests
    {
        [Fact]
        public void EveryTextureLiesInsideTheSheetOfItsGroupWithoutOverlap()
        {
            // Collects every colour and normal rectangle with its sheet, so the pairwise overlap
            // check after the loop can compare all ids.
            var regions = new List<Tuple<SpriteSheet, Vector2, Vector2>>();
            foreach (TextureId id in Enum.GetValues(typeof(TextureId)).Cast<TextureId>().Where(id => id != TextureId.Last))
            {
                TextureInfo info = TextureManager.TextureMap[id];
                // Sheets follow enum order: ids up to TopConsole are on SheetA, up to
                // TileSquareBlue on SheetB, up to IcePurple on SheetC, and the rest on SheetD. An
                // id added out of that order fails here.
                SpriteSheet expected = id <= TextureId.TopConsole ? SpriteSheet.SheetA : id <= TextureId.TileSquareBlue ? SpriteSheet.SheetB : id <= TextureId.IcePurple ? SpriteSheet.SheetC : SpriteSheet.SheetD;
                Assert.Equal(expected, info.SpriteSheetId);
                Assert.Equal(TextureManager.SpriteSheetSizeMap[info.SpriteSheetId], info.SpriteSheetSize);
                foreach (Vector2[] region in new[] { new[] { info.UVcolor_upperLeft_1, info.UVcolor_lowerRight_4 }, new[] { info.UVnormal_upperLeft_1, info.UVnormal_lowerRight_4 } })
                {
                    Assert.InRange(region[0].X, 0, 1);
                    Assert.InRange(region[1].X, 0, 1);
                    Assert.InRange(region[0].Y, 0, 1);
                    Assert.InRange(region[1].Y, 0, 1);
                    // Upper-left must have the larger Y, so V grows upward in these coordinates. A
                    // rectangle with zero width or height fails.
                    Assert.True(region[1].X > region[0].X && region[0].Y > region[1].Y, id + " is empty");
                    regions.Add(Tuple.Create(info.SpriteSheetId, region[0], region[1]));
                }
            }
            for (int i = 0; i < regions.Count; i++)
            {
                for (int j = i + 1; j < regions.Count; j++)
                {
                    var a = regions[i];
                    var b = regions[j];
                    // Comparisons are strict, so rectangles that only share an edge pass. For
                    // example, X 0..0.5 against X 0.5..1 gives 0.5 < 0.5, which is false.
                    // Rectangles on different sheets are never compared.
                    bool overlap = a.Item1 == b.Item1 && a.Item2.X < b.Item3.X && b.Item2.X < a.Item3.X && a.Item3.Y < b.Item2.Y && b.Item3.Y < a.Item2.Y;
                    Assert.False(overlap, "regions " + i + " and " + j + " overlap");
                }
            }
        }

        [Fact]
        public void GlyphsLieInsideTheFontRegion()
        {
            TextureInfo font = TextureManager.TextureMap[TextureId.GreenFont];
            foreach (TextureInfo glyph in TextureFont.FontTextureMap.Values)
            {
                // The glyph's left edge must leave room for its full width inside the font region.
                Assert.InRange(glyph.TopLeftColorPos.X, font.TopLeftColorPos.X, font.TopLeftColorPos.X + font.SizeColor.X - glyph.SizeColor.X);
                // Y is the top edge, so top minus height is the glyph's bottom. That bottom must
                // lie between the font's bottom and top.
                Assert.InRange(glyph.TopLeftColorPos.Y - glyph.SizeColor.Y, font.TopLeftColorPos.Y - font.SizeColor.Y, font.TopLeftColorPos.Y);
            }
        }

        [Fact]
        public void EachLoadedSheetImageHasItsSheetSize()
        {
            // The array index is cast to SpriteSheet, so this order must match the enum's numeric
            // order.
            string[] drawables = { "HullSprite", "HazardSprite", "TunnelSprite", "EffectsSprite", "UiSprite" };
            for (int sheet = 0; sheet < drawables.Length; sheet++)
            {
                using (var reader = new BinaryReader(File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", drawables[sheet] + ".png"))))
                {
                    // Skips the 8-byte PNG signature plus the IHDR chunk's 4-byte length and
                    // 4-byte type. Width and height follow as big-endian 32-bit integers.
                    reader.ReadBytes(16);
                    byte[] header = reader.ReadBytes(8);
                    int width = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    int height = (header[4] << 24) | (header[5] << 16) | (header[6] << 8) | header[7];
                    Assert.Equal(TextureManager.SpriteSheetSizeMap[(SpriteSheet)sheet], new Vector2(width, height));
                }
            }
        }
    }
}
