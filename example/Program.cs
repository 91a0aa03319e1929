// The game's part: loads the three mods into the stand-in game and runs each job once.
using RimWorld;
using Verse;

// Loads every XML under the Mods folder beside the build, finding types in the mods' assembly and
// the stub's.
LoadedModManager.LoadAllActiveMods(typeof(FlameWeapons.BulletIncendiary).Assembly);
var map = Find.Map = new Map { temperature = -10f };
Thing Spawn(string defName, int x = 0) => GenSpawn.Spawn(ThingDef.Named(defName), new IntVec3(x, 0, 0));
void Show(string what) => Console.WriteLine($"{what}: {string.Join(" ", map.things.Select(t => t.def.defName + (t.Position.x, t.Position.z)))}");

// The maker is alone on the map, so the loop below ticks it until it adds its first ice.
var maker = Spawn("IceMaker");
while (map.things.Count == 1) maker.TickRare();
Show("At -10 C, " + maker.GetInspectString());
var pawn = new Pawn();
HealthUtility.AdjustSeverity(pawn, HediffDefOf.Heatstroke, 0.8f);
var heatstroke = pawn.health.hediffSet.hediffs[0];
// The pawn starts with no hediffs, so index 0 is the heatstroke; map.things[1] below is the
// maker's ice.
Console.Write($"Heatstroke {heatstroke.Severity}");
((ThingWithComps)map.things[1]).Ingested(pawn, 1f);
Console.WriteLine($", after eating ice {heatstroke.Severity:0.#}");
map.temperature = 20f;
var chunk = Spawn("ChunkIce", 1);
Console.Write($"Ice {chunk.HitPoints} HP at 20 C");
chunk.TickRare();
Console.WriteLine($", then {chunk.HitPoints} HP at {map.temperature} C");

// Launch moves each bullet from x 0 to its cell and hits the first other thing there, or null on
// empty ground.
foreach (var x in new[] { 1, 2 }) ((Bullet)Spawn("Bullet_Incendiary")).Launch(new IntVec3(x, 0, 0));
Show("Incendiary bullets at ice and ground");

map = Find.Map = new Map();
// Made before spawning so that the rotation is set before SpawnSetup runs the comps.
var basin = (ThingWithComps)ThingMaker.MakeThing(ThingDef.Named("HydroponicsBasinWithOwnSunLamp"));
basin.Rotation = Rot4.East;
GenSpawn.Spawn(basin, new IntVec3(1, 0, 0), map);
Show("Basin turned east");
var power = basin.TryGetComp<CompPowerTrader>();
power.PowerOn = false;
Show("Power off");
power.PowerOn = true;
basin.Destroy();
Show("Power on, basin destroyed");
