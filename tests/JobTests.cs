using RimWorld;
using Verse;
using Xunit;

public class JobTests
{
	readonly Map map = Find.Map = new Map();

	public JobTests() => LoadedModManager.LoadAllActiveMods(typeof(FlameWeapons.BulletIncendiary).Assembly);

	static Thing Spawn(string defName, int x = 0) => GenSpawn.Spawn(ThingDef.Named(defName), new IntVec3(x, 0, 0));
	static Thing Tick(Thing thing, int times = 1) { while (times-- > 0) thing.TickRare(); return thing; }

	[Fact]
	public void IncendiaryBullet()
	{
		var maker = Spawn("IceMaker", 1);
		foreach (var x in new[] { 1, 2 }) ((Bullet)Spawn("Bullet_Incendiary")).Launch(new IntVec3(x, 0, 0));
		Assert.True(FireUtility.IsBurning(maker));
		// The bullets are gone from the list, and what remains is in spawn order: the maker, the
		// Fire from the hit at x 1, then what the shot at bare ground left.
		Assert.Equal(new[] { "IceMaker", "Fire", "FilthFuel", "Fire" }, map.things.Select(t => t.def.defName));
	}

	[Fact]
	public void BasinLightsItsOwnCells()
	{
		var basin = (ThingWithComps)ThingMaker.MakeThing(ThingDef.Named("HydroponicsBasinWithOwnSunLamp"));
		basin.Rotation = Rot4.East;
		GenSpawn.Spawn(basin, new IntVec3(1, 0, 0), map);
		var power = basin.TryGetComp<CompPowerTrader>();
		power.PowerOn = false;
		Assert.Single(map.things);
		power.PowerOn = true;
		// The basin at x 1 stays first, followed by the four things spawned when power came on, at
		// x 0 to 3.
		Assert.Equal(new[] { 1, 0, 1, 2, 3 }, map.things.Select(t => t.Position.x));
		basin.Destroy();
		Assert.Empty(map.things);
	}

	[Fact]
	public void SaveAndLoad()
	{
		var basin = Spawn("HydroponicsBasinWithOwnSunLamp");
		var loaded = (ThingWithComps)ThingMaker.MakeThing(basin.def);
		Scribe.Save(basin);
		Scribe.Load(loaded);
		loaded.TryGetComp<CompFlickable>().SwitchIsOn = false;
		// Flipping the switch on the unspawned copy leaves the map holding only the original
		// basin.
		Assert.Equal(basin, map.things.Single());
		map.temperature = -10f;
		var maker = Tick(Spawn("IceMaker"), 30);
		var fresh = ThingMaker.MakeThing(maker.def);
		Scribe.Save(maker);
		Scribe.Load(fresh);
		Assert.Equal("Ice progress: 50%", fresh.GetInspectString());
	}

	[Fact]
	public void IceMaker()
	{
		map.temperature = -3f;
		var maker = Tick(Spawn("IceMaker"), 30);
		map.temperature = -2f;
		Assert.EndsWith(" 0%", Tick(maker, 21).GetInspectString());
		map.temperature = -3f;
		Tick(maker, 30);
		Spawn("ChunkIce");
		Assert.EndsWith(" 0%", Tick(maker).GetInspectString());
		map.things[1].Destroy();
		Assert.EndsWith(" 0%", Tick(maker, 61).GetInspectString());
		Assert.Equal("ChunkIce", map.things[1].def.defName);
	}

	[Fact]
	public void EatingIce()
	{
		var pawn = new Pawn();
		foreach (var def in new[] { HediffDefOf.Heatstroke, HediffDefOf.Hypothermia }) HealthUtility.AdjustSeverity(pawn, def, 0.5f);
		for (int i = 0; i < 2; i++) ((ThingWithComps)Spawn("ChunkIce")).Ingested(pawn, 1f);
		Assert.Equal(0.375f, pawn.health.hediffSet.hediffs.Single().Severity);
	}

	[Fact]
	public void IceMelts()
	{
		map.temperature = 20f;
		// The blocks are made but never spawned, and keep 100 HP after a tick at 20 C, while the
		// spawned chunk drops to 88 in one tick.
		Assert.Equal(100, Tick(ThingMaker.MakeThing(ThingDef.Named("BlocksIce"), new ThingDef { defName = "BlocksGranite" })).HitPoints);
		Assert.Equal(88, Tick(Spawn("ChunkIce")).HitPoints);
		Assert.Equal(0f, map.temperature);
	}
}
