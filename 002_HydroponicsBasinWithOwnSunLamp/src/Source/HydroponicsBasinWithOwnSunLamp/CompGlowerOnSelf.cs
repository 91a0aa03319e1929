/*
 * Spawns one "MinimumSunLamp" thing on each cell the parent building covers while the parent is
 * spawned, powered, fueled and switched on, and destroys those lamps when any of these stops
 * holding. UpdateLit compares the wanted state with the stored glowOnInt and acts only on a
 * change, so lamps are spawned or destroyed once per transition. It runs on spawn setup, on
 * despawn, and on power, flick and fuel signals. The lamp list and flag are saved so a loaded game
 * keeps its references to lamps already placed.
 */
using System.Collections.Generic;
using Verse;
using RimWorld;

namespace HydroponicsBasinWithOwnSunLamp
{
    public class CompGlowerOnSelf : ThingComp
    {
        /// <summary>
        /// Lamps spawned by this comp, saved by reference so despawnLits can still destroy them
        /// after a load.
        /// </summary>
        private List<Thing> childs = new List<Thing>();

        private bool glowOnInt;

        /// <summary>
        /// Each check passes when its comp is absent, so a parent without power, fuel or flick
        /// comps is lit whenever spawned.
        /// </summary>
        private bool ShouldBeLitNow
        {
            get
            {
                if (!this.parent.Spawned)
                {
                    return false;
                }
                CompPowerTrader compPowerTrader = this.parent.TryGetComp<CompPowerTrader>();
                if (compPowerTrader != null && !compPowerTrader.PowerOn)
                {
                    return false;
                }
                CompRefuelable compRefuelable = this.parent.TryGetComp<CompRefuelable>();
                if (compRefuelable != null && !compRefuelable.HasFuel)
                {
                    return false;
                }
                CompFlickable compFlickable = this.parent.TryGetComp<CompFlickable>();
                return compFlickable == null || compFlickable.SwitchIsOn;
            }
        }

        /// <summary>
        /// Rotates the rect a quarter turn about the origin, mapping (x,z) to (z,-x); corners
        /// (-1,-1) and (1,2) become (-1,1) and (2,-1), giving x -1..2 and z -1..1.
        /// </summary>
        private void rotate(ref CellRect trg)
            {
            IntVec3 diagonalPlus  = new IntVec3(trg.BottomLeft.z, 0,-trg.BottomLeft.x);
            IntVec3 diagonalMinus = new IntVec3(trg.TopRight.z, 0, -trg.TopRight.x);
            trg.minX = diagonalPlus.x;
            trg.maxX = diagonalMinus.x;
            trg.minZ = diagonalMinus.z;
            trg.maxZ = diagonalPlus.z;
            }

        private List<IntVec3> getOwnCells()
            {
            // Centres the footprint on the origin: size 3 gives offset -1, size 2 gives -(1)/2 = 0
            // because integer division truncates toward zero.
            IntVec3 parentDiagonalPlus = new IntVec3(-(this.parent.def.size.x - 1) / 2, 0, -(this.parent.def.size.z - 1) / 2);
            CellRect cellRectPre = new CellRect(parentDiagonalPlus.x, parentDiagonalPlus.z, this.parent.def.size.x, this.parent.def.size.z);

            // North needs no turn; each following direction adds one more quarter turn.
            if (this.parent.Rotation == Rot4.North) { }
            else if (this.parent.Rotation == Rot4.East)
                {
                rotate(ref cellRectPre);
                }
            else if (this.parent.Rotation == Rot4.South)
                {
                rotate(ref cellRectPre);
                rotate(ref cellRectPre);
                }
            else if (this.parent.Rotation == Rot4.West)
                {
                rotate(ref cellRectPre);
                rotate(ref cellRectPre);
                rotate(ref cellRectPre);
                }
            List<IntVec3> parentCells = new List<IntVec3>(cellRectPre.Cells);
            for (int i=0;i<parentCells.Count;i++)
                {
                // Shifts origin-relative cells to map coordinates around the parent's position.
                parentCells[i] = parentCells[i] + this.parent.Position;
                }
			return parentCells;
            }

        private void spawnLits()
		{
            foreach (IntVec3 spawnCell in getOwnCells())
            {
                Thing thing = ThingMaker.MakeThing(ThingDef.Named("MinimumSunLamp"));
                childs.Add(thing);
                GenSpawn.Spawn(thing, spawnCell, this.parent.Map);
            }
		}

        private void despawnLits()
		{
				for (int i = 0; i < childs.Count; i++)
				{
					childs[i].Destroy();
				}
				childs.Clear();
		}

        public void UpdateLit()
		{
			bool shouldBeLitNow = this.ShouldBeLitNow;
			// Returning when nothing changed keeps a second set of lamps from being spawned over
			// the existing ones.
			if (this.glowOnInt == shouldBeLitNow)
			{
				return;
			}
			this.glowOnInt = shouldBeLitNow;
			if (!this.glowOnInt)
			{
                this.despawnLits();
            }
			else
			{
                this.spawnLits();
			}
		}

		public override void PostSpawnSetup()
		{
			UpdateLit();
		}

		public override void ReceiveCompSignal(string signal)
		{
			if (signal == "PowerTurnedOn" || 
                signal == "PowerTurnedOff" || 
                signal == "FlickedOn" || 
                signal == "FlickedOff" || 
                signal == "Refueled" || 
                signal == "RanOutOfFuel")
			{
				UpdateLit();
			}
		}

		public override void PostExposeData()
		{
			Scribe_Values.LookValue<bool>(ref this.glowOnInt, "glowOn", false, false);
            Scribe_Collections.LookList<Thing>(ref childs, "childs", LookMode.Reference);
		}

		public override void PostDeSpawn(Map map)
		{
            base.PostDeSpawn(map);
            // The parent is no longer Spawned here, so a lit comp sees false and removes its
            // lamps.
            UpdateLit();
        }
    }
}
