/*
 * Melts ice things by damaging them each rare tick at zero degrees or above, or while they burn,
 * and cools the cell as they melt. The properties class supplies the cooling amount and links the
 * comp.
 */
using Verse;
using UnityEngine;
using RimWorld;

namespace MadeFromIce
{
	// 説明: 氷が溶ける際の挙動を記しています
	// 0度以上で溶けますが、燃えている場合もとけます
	public class CompMelterFast : ThingComp
	{
		public CompProperties_MelterFast Props
		{
			get
			{
				return (CompProperties_MelterFast)this.props;
			}
		}

		public override void CompTickRare()
		{
			// Things made from any other stuff never melt here, but things with no stuff at all
			// do.
			if (parent.Stuff != null && parent.Stuff.defName != "BlocksIce")
			{
				return;
			}

			var temperature = GridsUtility.GetTemperature(parent.Position);
			if (FireUtility.IsBurning(parent))
			{
				temperature = 99999f;
			}

			// 溶けるのは0度以上から
			if (temperature < 0f)
			{
				return;
			}

			// MaxHitPoints / 15 is integer division. At 150 hit points and 20 degrees this gives
			// 10 * 2 = 20 damage, and below 15 hit points it gives none.
			var dmg = GenMath.RoundRandom(parent.MaxHitPoints / 15 * (temperature / 10f));
			if (dmg > 0)
			{
				parent.TakeDamage(new DamageInfo(DamageDefOf.Rotting, dmg));
				if (parent.CanStackWith(parent))
				{
					// Cooling scales with stack fullness: absorbEnergy 20 with 25 of a 75 stack
					// pushes about -6.7.
					GenTemperature.PushHeat(parent.Position, -Props.absorbEnergy * parent.stackCount / parent.def.stackLimit);
				}
				else
				{
					GenTemperature.PushHeat(parent.Position, -Props.absorbEnergy);
				}
			}
		}
	}

	public class CompProperties_MelterFast : CompProperties
	{
		public float absorbEnergy = 20f;

		public CompProperties_MelterFast()
		{
			compClass = typeof(CompMelterFast);
		}
	}	
}
