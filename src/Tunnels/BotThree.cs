/*
 * Bot that takes its fire rate, hit points and damage from the BotThree settings and uses the Bot3
 * texture. Callers supply only the two X fire bounds.
 */
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;
using OpenTK;

namespace com.prilador.zentunnellite.Tunnels
{
    public class BotThree : Bot
    {
        public BotThree(float minXFire, float maxXFire)
            : base(minXFire, maxXFire, WorldData.BotsRange, WorldData.BotThreeFireRate, WorldData.BotsHitChance, WorldData.BotThreeHitPoints, WorldData.BotThreeLaserDamage, TextureManager.TextureMap[TextureId.Bot3])
        {
        }
    }
}
