/*
 * When ice is eaten, it lowers heatstroke severity by 0.5. Only if the eater has no heatstroke
 * does it lower hypothermia, by 0.125.
 */
using Verse;
using RimWorld;

namespace MadeFromIce
{
	// 説明: 効果はCompFoodPoisonCauserが元となっています

	public class CompIceEating : ThingComp
	{
		// 効果の強さ
		private const float EFFECTIVITY = 0.5f;

		public override void PostPostIngested(Pawn ingester, float nutritionWanted)
		{
			base.PostPostIngested(ingester, nutritionWanted);

			if (ingester.health.hediffSet.HasHediff(HediffDefOf.Heatstroke))
			{
				HealthUtility.AdjustSeverity(ingester, HediffDefOf.Heatstroke, -EFFECTIVITY);

			}
			else if (ingester.health.hediffSet.HasHediff(HediffDefOf.Hypothermia))
			{
				HealthUtility.AdjustSeverity(ingester, HediffDefOf.Hypothermia, -EFFECTIVITY*0.25f);
			}
		}
	}
}
