/*
 * Bot that takes its fire rate, hit points and damage from the BotOne settings and uses the Bot1
 * texture. Callers supply only the two X fire bounds.
 */
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;
using OpenTK;

namespace com.prilador.zentunnellite.Tunnels
{
    public class BotOne : Bot
    {
        public BotOne(float minXFire, float maxXFire)
            : base(minXFire, maxXFire, WorldData.BotsRange, WorldData.BotOneFireRate, WorldData.BotsHitChance, WorldData.BotOneHitPoints, WorldData.BotOneLaserDamage, TextureManager.TextureMap[TextureId.Bot1])
        {
        }
    }
}
