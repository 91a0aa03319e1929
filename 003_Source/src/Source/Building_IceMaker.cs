/*
 * Storage building that turns cold into ice on its own cell. TickRare raises a saved progress
 * value while the cell is at or below -3 degrees and lowers it when warmer. At full progress it
 * spawns one ChunkIce, and the inspect pane shows the progress as a percentage.
 */
using System.Linq;
using System.Text;
using Verse;
using RimWorld;

namespace MadeFromIce
{
	// 説明: 氷の生成器が何かけ落ちてくるように見えるのは
	// 物質倉庫として扱われているからです

	public class Building_IceMaker: Building_Storage
	{
		private float IceProgress;

		private const float TEMPERATURE_THRESHOLD = -3f;


		public override void ExposeData()
		{
			base.ExposeData();
			Scribe_Values.LookValue<float>(ref this.IceProgress, "IceProgress", 0, false);
		}

		public override void TickRare()
		{
			// すでに氷塊がある場合
			foreach (var thing in this.Position.GetThingList())
			{
				// A chunk already lying on the cell stops production and clears progress, so only
				// one chunk waits here at a time.
				if (thing.def.defName == "ChunkIce")
				{
					IceProgress = 0f;
					return;
				}
			}

			// 温度に応じて処理
			if (this.Position.GetTemperature() <= TEMPERATURE_THRESHOLD)
			{
				// At 0.016666 per rare tick, about sixty cold rare ticks make one chunk.
				IceProgress += 0.016666f;
			}
			else
			{
				// Warmth removes progress twice as fast as cold adds it, and it never drops below
				// zero.
				IceProgress -= 0.03333f;
				if (IceProgress<0f)
				{
					IceProgress = 0f;
				}
			}

			// 氷ができた場合
			if (IceProgress >= 1)
			{
				IceProgress = 0f;
				GenSpawn.Spawn(ThingDef.Named("ChunkIce"), this.Position);
			}
		}		

		public override string GetInspectString()
		{
			var text_iceprogress = "IceProgress".Translate() + ": ";
			text_iceprogress += this.IceProgress.ToStringPercent();

			var text = new StringBuilder();
			text.Append(base.GetInspectString());
			text.Append(text_iceprogress);
			return text.ToString();			
		}
	}
}
