/*
 * Base for tunnel enemies. It holds combat stats supplied by each subclass and builds a textured
 * square for the bot inside one half of the tunnel segment bounded by the four Max corners. It
 * also times the bot's laser. GetNextVertexBatch sets Center and HitZoneRadius, so it must run
 * before they are read. AttemptFire works through repeated calls: it alternates between an off
 * phase lasting FireRate seconds and a short on phase, and picks a random hit offset each time the
 * laser turns on.
 */
using System;
using System.Collections.Generic;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;
using OpenTK;

namespace com.prilador.zentunnellite.Tunnels
{
    public abstract class Bot
    {
        /// <summary>
        /// _previousLaserTicks marks when the laser last turned off, and _previousCooldownTicks
        /// when it last turned on. Both start at zero, so the first AttemptFire call fires at once.
        /// </summary>
        private long _previousLaserTicks;
        private long _previousCooldownTicks;
        public Vector3 Center { get; private set; }
        public float HitZoneRadius { get; private set; }
        
        public Vector3 MaxTopLeftPos { get; set; }
        public Vector3 MaxTopRightPos { get; set; }
        public Vector3 MaxBottomLeftPos { get; set; }
        public Vector3 MaxBottomRightPos { get; set; }

        public bool OnLeft { get; set; }
        public TextureInfo BotTextureInfo { get; private set; }

        public float MinXFire { get; private set; }
        public float MaxXFire { get; private set; }
        public float Range { get; private set; }
        public float FireRate { get; private set; }
        public float HitChance { get; private set; }
        public float Dammage { get; set; }

        public float HitPoints { get; set; }
        public float TotalHitPoints { get; private set; }

        public Vector3 LaserHitOffset { get; private set; }
        public bool LaserIsOn { get; private set; }
        public bool LaserIsHitting { get; private set; }
        
        public Bot(float minXFire, float maxXFire, float range, float fireRate, float hitChance, float totalHitPoints, float dammage, TextureInfo botTextureInfo)
        {
            MinXFire = minXFire;
            MaxXFire = maxXFire;
            Range = range;
            FireRate = fireRate;
            HitChance = hitChance;
            // HitPoints starts full and can be set publicly, while TotalHitPoints keeps the
            // starting value.
            HitPoints = totalHitPoints;
            TotalHitPoints = totalHitPoints;
            Dammage = dammage;
            
            BotTextureInfo = botTextureInfo;
        }

        public List<Vertex> GetNextVertexBatch()
        {
            List<Vertex> ret = new List<Vertex>();

            float wallX1, wallX2;
            var wallZ2 = MaxTopLeftPos.Z;
            var wallZ1 = MaxBottomLeftPos.Z;
            // Width across the top edge. The bot uses the half of it chosen by OnLeft.
            var tunnelWidth = MaxTopRightPos.X - MaxTopLeftPos.X;
            
            // Example: with bottom X running from 0 to 20 and width 20, a left bot spans 0 to 10
            // and a right bot spans 10 to 20.
            if (OnLeft)
            {
                wallX1 = MaxBottomLeftPos.X;
                wallX2 = MaxBottomRightPos.X - tunnelWidth / 2;
            }
            else
            {
                wallX1 = MaxBottomLeftPos.X + tunnelWidth / 2;
                wallX2 = MaxBottomRightPos.X;
            }

            //Fit inside
            var wallXOffset = (wallX2 - wallX1 - 8) / 2;
            var wallZOffset = (wallZ2 - wallZ1 - 8) / 2;

            // Moving both edges inward by the offsets leaves an 8-unit span on X and Z, centred in
            // the half. For 0 to 10 the offset is 1, giving 1 to 9. A half narrower than 8 gives a
            // negative offset, which widens the span to 8.
            wallX2 -= wallXOffset;
            wallX1 += wallXOffset;
            wallZ2 -= wallZOffset;
            wallZ1 += wallZOffset;
            
            // Center takes its Y from the top-left corner only.
            Center = new Vector3((wallX1 + wallX2) / 2, MaxTopLeftPos.Y, (wallZ2 + wallZ1) / 2);
            // Set to the fitted X span, which is 8.
            HitZoneRadius = wallX2 - wallX1;

            var topLeft1 = new Vector3(wallX1, MaxTopLeftPos.Y, wallZ2);
            var topLeft2 = new Vector3(wallX2, MaxTopRightPos.Y, wallZ2);
            var bottomLeft1 = new Vector3(wallX1, MaxBottomLeftPos.Y, wallZ1);
            var bottomLeft2 = new Vector3(wallX2, MaxBottomRightPos.Y, wallZ1);

            // The wallX2 corners are passed first, so X is reversed relative to the topLeft and
            // bottomLeft names.
            ret.AddRange(TunnelUtil.GetWall(topLeft2, topLeft1, bottomLeft2, bottomLeft1, 
                BotTextureInfo.UVcolor_upperLeft_1,
                BotTextureInfo.UVcolor_upperRight_2,
                BotTextureInfo.UVcolor_lowerLeft_3,
                BotTextureInfo.UVcolor_lowerRight_4,
                BotTextureInfo.UVnormal_upperLeft_1,
                BotTextureInfo.UVnormal_upperRight_2,
                BotTextureInfo.UVnormal_lowerLeft_3,
                BotTextureInfo.UVnormal_lowerRight_4,
                BotTextureInfo.SpriteSheetId,
                ProgramAlterationId.None
                ));
            
            return ret;
        }


        public bool Alive
        {
            get
            {
                return HitPoints > 0;
            }
        }

        public bool AttemptFire()
        {
            if (LaserIsOn) //Check if laser needs to be turned off
            {
                DateTime now = DateTime.UtcNow;
                float timeElapsedCooldown = now.Ticks - _previousCooldownTicks;
                if (timeElapsedCooldown > 25 * 100 * 1000) //about 0.25secs
                {
                    // Turning off restarts the off-phase timer, so the next shot waits a full
                    // FireRate from now.
                    LaserIsOn = false;
                    LaserIsHitting = false;
                    _previousLaserTicks = DateTime.UtcNow.Ticks;
                }
            }
            else //Check if laser needs to be turned on
            {
                DateTime now = DateTime.UtcNow;
                float timeElapsedLaser = now.Ticks - _previousLaserTicks;
                // FireRate is in seconds at 10,000,000 ticks per second. For example, FireRate 1.5
                // waits 15,000,000 ticks between the laser turning off and turning on again.
                if (timeElapsedLaser > FireRate * 1000 * 1000 * 10)
                {
                    LaserIsOn = true;
                    _previousCooldownTicks = DateTime.UtcNow.Ticks;
                    
                    // Each component is uniform in -0.5 to 0.5, and normalising turns it into a
                    // random unit direction.
                    var laserOffsetV = new Vector2((float)WorldData.Rand.NextDouble() - 0.5f, (float)WorldData.Rand.NextDouble() - 0.5f);
                    laserOffsetV.Normalize();

                    // A hit keeps the offset at length 0.3 from the aim point, and a miss pushes
                    // it to 0.9. For example, HitChance 0.25 hits on about a quarter of shots.
                    if (WorldData.Rand.NextDouble() < HitChance)
                    {
                        LaserIsHitting = true;
                        laserOffsetV *= 0.3f;
                    }
                    else
                    {
                        laserOffsetV *= 0.9f;
                    }

                    // The 2D offset maps onto X and Z and is raised 0.2 on Y.
                    LaserHitOffset = new Vector3(laserOffsetV.X, 0.2f, laserOffsetV.Y);

                    // Returns true only on the call that turns the laser on. Calls made while it
                    // stays on, or that turn it off, return false.
                    return true;
                }
            }

            return false;
        }


    }
}
