using com.prilador.zentunnellite.Textures;
using OpenTK;

namespace com.prilador.zentunnellite.Tunnels
{
    public class BotOne : Bot
    {
        /// <summary>
        /// Range 40, fire every 0.5 s, always hits, 40 hit points, 0.035 damage.
        /// </summary>
        public BotOne(float maxXFire, float minXFire)
            : base(maxXFire, minXFire, 40, 0.5f, 1.0f, 40.0f, 0.035f, TextureManager.TextureMap[TextureId.Bot1])
        {
        }
    }
}
