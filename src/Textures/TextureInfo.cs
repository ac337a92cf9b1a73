/*
 * Describes one rectangle of a sprite sheet, in pixels, for both a color image and a normal map,
 * and converts its corners to UV coordinates. Each UV getter divides a corner position by
 * SpriteSheetSize and is recomputed on every read, so changes made through the setters take effect
 * immediately.
 */
namespace com.prilador.zentunnellite.Textures
{
    using OpenTK;

    public class TextureInfo
    {
        public SpriteSheet SpriteSheetId { get; set; }

        public Vector2 TopLeftColorPos { get; set; }
        public Vector2 TopLeftNormalPos { get; set; }

        public Vector2 SizeColor { get; set; }
        public Vector2 SizeNormal { get; set; }

        public Vector2 SpriteSheetSize { get; set; }

        public Vector2 UVcolor_upperLeft_1
        {
            get
            {
                // Example: TopLeftColorPos (100, 500) on a 1024x1024 sheet gives roughly (0.098,
                // 0.488). A zero SpriteSheetSize component yields infinity or NaN rather than an
                // exception, because this is float division.
                return new Vector2(TopLeftColorPos.X / SpriteSheetSize.X, TopLeftColorPos.Y / SpriteSheetSize.Y);
            }
        }

        public Vector2 UVcolor_upperRight_2
        {
            get
            {
                return new Vector2((TopLeftColorPos.X + SizeColor.X) / SpriteSheetSize.X, (TopLeftColorPos.Y) / SpriteSheetSize.Y);
            }
        }

        public Vector2 UVcolor_lowerLeft_3
        {
            get
            {
                // Lower corners subtract the height from the top Y, so sheet Y grows upward; with
                // SizeColor (14, 18), the example above has a lower V of 482/1024, about 0.471.
                return new Vector2(TopLeftColorPos.X / SpriteSheetSize.X, (TopLeftColorPos.Y - SizeColor.Y) / SpriteSheetSize.Y);
            }
        }

        public Vector2 UVcolor_lowerRight_4
        {
            get
            {
                return new Vector2((TopLeftColorPos.X + SizeColor.X) / SpriteSheetSize.X, (TopLeftColorPos.Y - SizeColor.Y) / SpriteSheetSize.Y);
            }
        }

        public Vector2 UVnormal_upperLeft_1
        {
            get
            {
                // The normal getters mirror the color ones but use TopLeftNormalPos and SizeNormal
                // against the same SpriteSheetSize, so both images must lie on one sheet.
                return new Vector2(TopLeftNormalPos.X / SpriteSheetSize.X, TopLeftNormalPos.Y / SpriteSheetSize.Y);
            }
        }

        public Vector2 UVnormal_upperRight_2
        {
            get
            {
                return new Vector2((TopLeftNormalPos.X + SizeNormal.X) / SpriteSheetSize.X, (TopLeftNormalPos.Y) / SpriteSheetSize.Y);
            }
        }

        public Vector2 UVnormal_lowerLeft_3
        {
            get
            {
                return new Vector2(TopLeftNormalPos.X / SpriteSheetSize.X, (TopLeftNormalPos.Y - SizeNormal.Y) / SpriteSheetSize.Y);
            }
        }

        public Vector2 UVnormal_lowerRight_4
        {
            get
            {
                return new Vector2((TopLeftNormalPos.X + SizeNormal.X) / SpriteSheetSize.X, (TopLeftNormalPos.Y - SizeNormal.Y) / SpriteSheetSize.Y);
            }
        }
    }   
}
