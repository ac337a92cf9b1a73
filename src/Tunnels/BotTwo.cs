using com.prilador.zentunnellite.Textures;
using OpenTK;

namespace com.prilador.zentunnellite.Tunnels
{
    public class BotTwo : Bot
    {
        /// <summary>
        /// Slowest shooter: every 1.0 s, half BotOne's damage, same health.
        /// </summary>
        public BotTwo(float maxXFire, float minXFire)
            : base(maxXFire, minXFire, 40, 1.0f, 1.0f, 40.0f, 0.0175f, TextureManager.TextureMap[TextureId.Bot2])
        {
        }
    }
}
