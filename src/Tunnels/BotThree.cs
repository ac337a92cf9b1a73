using com.prilador.zentunnellite.Textures;
using OpenTK;

namespace com.prilador.zentunnellite.Tunnels
{
    public class BotThree : Bot
    {
        /// <summary>
        /// Fires every 0.25 s, double BotOne's damage, 200 hit points.
        /// </summary>
        public BotThree(float maxXFire, float minXFire)
            : base(maxXFire, minXFire, 40, 0.25f, 1.0f, 200.0f, 0.07f, TextureManager.TextureMap[TextureId.Bot3])
        {
        }
    }
}
