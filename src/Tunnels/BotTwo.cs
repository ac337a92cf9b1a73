/*
 * Bot that takes its fire rate, hit points and damage from the BotTwo settings and uses the Bot2
 * texture. Callers supply only the two X fire bounds.
 */
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;
using OpenTK;

namespace com.prilador.zentunnellite.Tunnels
{
    public class BotTwo : Bot
    {
        public BotTwo(float minXFire, float maxXFire)
            : base(minXFire, maxXFire, WorldData.BotsRange, WorldData.BotTwoFireRate, WorldData.BotsHitChance, WorldData.BotTwoHitPoints, WorldData.BotTwoLaserDamage, TextureManager.TextureMap[TextureId.Bot2])
        {
        }
    }
}
