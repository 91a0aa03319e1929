/*
 * Turns an incendiary bullet's impact into fire: a struck thing catches fire directly, while a
 * miss burns the impact cell; both then show a flash and sparks.
 */
using Verse;
using RimWorld;
using UnityEngine;

namespace FlameWeapons
{
    public class BulletIncendiary : Bullet
    {
        protected override void Impact(Thing hitThing)
        {
            base.Impact(hitThing);
            if (hitThing != null)
            {
                FireUtility.TryAttachFire(hitThing, 0.2f);
            }
            else
            {
                // The fuel filth goes down before the fire starts, so the new fire has fuel to
                // burn.
                GenSpawn.Spawn(ThingDef.Named("FilthFuel"), Position);
                FireUtility.TryStartFireIn(Position, 0.2f);
    }
            MoteMaker.MakeStaticMote(Position, ThingDefOf.Mote_ShotFlash, 6f);
            MoteMaker.ThrowMicroSparks(Position.ToVector3Shifted());
        }
    }
}
