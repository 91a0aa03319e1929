// A plain stand-in for the parts of RimWorld (Verse, RimWorld, UnityEngine) that the mods call; not the game.
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using Verse;

namespace UnityEngine
{
	public record struct Vector3(float x, float y, float z);
}

namespace Verse
{
	public class HediffDef { }
	public class DamageDef { }
	public struct IntVec2 { public int x, z; }
	public class CompProperties { public Type compClass; }

	public class ThingDef
	{
		public string defName;
		public Type thingClass = typeof(ThingWithComps);
		public IntVec2 size;
		public int stackLimit = 1, hitPoints = 100;
		public List<CompProperties> comps = new();
		public static Dictionary<string, ThingDef> all = new() { ["FilthFuel"] = new() { defName = "FilthFuel" }, ["Fire"] = new() { defName = "Fire" } };
		/// <summary>
		/// An unknown name throws KeyNotFoundException in this stub, while RimWorld's def lookup
		/// logs an error and returns null.
		/// </summary>
		public static ThingDef Named(string defName) => all[defName];
	}

	public static class LoadedModManager
	{
		static Assembly[] assemblies;

		public static void LoadAllActiveMods(Assembly mods)
		{
			assemblies = new[] { mods, typeof(Thing).Assembly };
			foreach (var file in Directory.GetFiles(AppContext.BaseDirectory + "Mods", "*.xml", SearchOption.AllDirectories))
				foreach (var e in XDocument.Load(file).Root.Elements())
					if (e.Parent.Name == "LanguageData") Translator.keyed[e.Name.LocalName] = e.Value;
					else { var def = (ThingDef)Parse(e, typeof(ThingDef)); ThingDef.all[def.defName] = def; }
		}

		static object Parse(XElement e, Type type)
		{
			if (e.Attribute("Class") is XAttribute cls) type = TypeNamed(cls.Value);
			if (type == typeof(Type)) return TypeNamed(e.Value);
			if (type.IsPrimitive || type == typeof(string)) return Convert.ChangeType(e.Value, type);
			var obj = Activator.CreateInstance(type);
			foreach (var c in e.Elements())
				if (obj is System.Collections.IList list) list.Add(Parse(c, type.GetGenericArguments()[0]));
				else { var field = type.GetField(c.Name.LocalName); field.SetValue(obj, Parse(c, field.FieldType)); }
			return obj;
		}

		static Type TypeNamed(string name) => assemblies.SelectMany(a => a.GetTypes()).First(t => t.FullName == name || t.Name == name);
	}

	public record struct IntVec3(int x, int y, int z)
	{
		public static IntVec3 operator +(IntVec3 a, IntVec3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public Vector3 ToVector3Shifted() => new(x + 0.5f, y, z + 0.5f);
	}

	public enum Rot4 { North, East, South, West }

	public struct CellRect(int minX, int minZ, int width, int height)
	{
		public int minX = minX, maxX = minX + width - 1, minZ = minZ, maxZ = minZ + height - 1;
		public IntVec3 BottomLeft => new(minX, 0, minZ);
		public IntVec3 TopRight => new(maxX, 0, maxZ);
		public IEnumerable<IntVec3> Cells { get { for (int z = minZ; z <= maxZ; z++) for (int x = minX; x <= maxX; x++) yield return new(x, 0, z); } }
	}

	public class Map { public List<Thing> things = new(); public float temperature = 21f; }

	public static class Find { public static Map Map; }

	public class Thing
	{
		public ThingDef def, Stuff;
		public IntVec3 Position;
		public Rot4 Rotation;
		public Map Map;
		public int stackCount = 1, HitPoints;
		public bool Spawned => Map != null;
		public int MaxHitPoints => def.hitPoints;
		public virtual void PostMake() => HitPoints = MaxHitPoints;
		public virtual void SpawnSetup() { }
		public virtual void DeSpawn(Map map) => Map = null;
		public void Destroy() { Map.things.Remove(this); DeSpawn(Map); }
		public void TakeDamage(DamageInfo dinfo) { if ((HitPoints -= dinfo.Amount) <= 0) Destroy(); }
		public bool CanStackWith(Thing other) => other.def == def && def.stackLimit > 1;
		public virtual void ExposeData() { }
		public virtual void TickRare() { }
		public virtual string GetInspectString() => "";
	}

	public class ThingWithComps : Thing
	{
		public List<ThingComp> comps = new();
		public T TryGetComp<T>() => comps.OfType<T>().FirstOrDefault();
		public void BroadcastCompSignal(string signal) => comps.ForEach(c => c.ReceiveCompSignal(signal));

		public override void PostMake()
		{
			base.PostMake();
			foreach (var props in def.comps) { var comp = (ThingComp)Activator.CreateInstance(props.compClass); comp.parent = this; comp.props = props; comps.Add(comp); }
		}

		public override void SpawnSetup() => comps.ForEach(c => c.PostSpawnSetup());
		public override void DeSpawn(Map map) { base.DeSpawn(map); comps.ForEach(c => c.PostDeSpawn(map)); }
		public override void ExposeData() => comps.ForEach(c => c.PostExposeData());
		public override void TickRare() => comps.ForEach(c => c.CompTickRare());
		public void Ingested(Pawn ingester, float nutritionWanted) { comps.ForEach(c => c.PostPostIngested(ingester, nutritionWanted)); Destroy(); }
	}

	public class ThingComp
	{
		public ThingWithComps parent;
		public CompProperties props;
		public virtual void PostSpawnSetup() { }
		public virtual void PostDeSpawn(Map map) { }
		public virtual void ReceiveCompSignal(string signal) { }
		public virtual void PostExposeData() { }
		public virtual void CompTickRare() { }
		public virtual void PostPostIngested(Pawn ingester, float nutritionWanted) { }
	}

	public class Bullet : ThingWithComps
	{
		public void Launch(IntVec3 cell) { Position = cell; Impact(cell.GetThingList().FirstOrDefault(t => t != this)); }
		protected virtual void Impact(Thing hitThing) => Destroy();
	}

	public class Pawn : ThingWithComps { public Pawn_HealthTracker health = new(); }
	public class Pawn_HealthTracker { public HediffSet hediffSet = new(); }
	public class Hediff { public HediffDef def; public float Severity; }
	public record struct DamageInfo(DamageDef Def, int Amount);

	public class HediffSet
	{
		public List<Hediff> hediffs = new();
		public bool HasHediff(HediffDef def) => hediffs.Exists(h => h.def == def);
	}

	public static class HealthUtility
	{
		public static void AdjustSeverity(Pawn pawn, HediffDef hdDef, float sevOffset)
		{
			var hediffs = pawn.health.hediffSet.hediffs;
			var hediff = hediffs.Find(h => h.def == hdDef);
			if (hediff == null && sevOffset > 0f) hediffs.Add(hediff = new() { def = hdDef });
			if (hediff != null && (hediff.Severity += sevOffset) <= 0f) hediffs.Remove(hediff);
		}
	}

	public static class ThingMaker
	{
		public static Thing MakeThing(ThingDef def, ThingDef stuff = null)
		{
			var thing = (Thing)Activator.CreateInstance(def.thingClass);
			(thing.def, thing.Stuff) = (def, stuff);
			thing.PostMake();
			return thing;
		}
	}

	public static class GenSpawn
	{
		public static Thing Spawn(ThingDef def, IntVec3 loc) => Spawn(ThingMaker.MakeThing(def), loc, Find.Map);

		public static Thing Spawn(Thing newThing, IntVec3 loc, Map map)
		{
			(newThing.Position, newThing.Map) = (loc, map);
			map.things.Add(newThing);
			newThing.SpawnSetup();
			return newThing;
		}
	}

	public static class GridsUtility
	{
		public static List<Thing> GetThingList(this IntVec3 c) => Find.Map.things.FindAll(t => t.Position == c);
		/// <summary>
		/// Every cell reads the one map-wide temperature in this stub; in RimWorld a cell takes its
		/// room's temperature, so indoor and outdoor cells differ.
		/// </summary>
		public static float GetTemperature(this IntVec3 c) => Find.Map.temperature;
	}

	/// <summary>
	/// Adds the energy straight to the map-wide temperature in this stub; RimWorld spreads it over
	/// the room's cells, so the same energy changes a large room less.
	/// </summary>
	public static class GenTemperature { public static void PushHeat(IntVec3 c, float energy) => Find.Map.temperature += energy; }
	public static class GenMath { public static int RoundRandom(float f) => (int)(f + Random.Shared.NextSingle()); }

	public static class MoteMaker // motes are only drawn: nothing to do
	{
		public static void MakeStaticMote(IntVec3 loc, ThingDef moteDef, float scale) { }
		public static void ThrowMicroSparks(Vector3 loc) { }
	}

	public static class Translator
	{
		public static Dictionary<string, string> keyed = new();
		/// <summary>
		/// A missing key throws in this stub, while RimWorld returns a fallback text instead of
		/// throwing.
		/// </summary>
		public static string Translate(this string key) => keyed[key];
	}

	public static class GenText { public static string ToStringPercent(this float f) => (f * 100f).ToString("F0") + "%"; }

	public enum LookMode { Reference }

	public static class Scribe // a save kept in memory, by label
	{
		public static bool saving;
		public static Dictionary<string, object> saved;
		public static void Save(Thing thing) { saving = true; saved = new(); thing.ExposeData(); }
		public static void Load(Thing thing) { saving = false; thing.ExposeData(); }
	}

	public static class Scribe_Values
	{
		public static void LookValue<T>(ref T value, string label, T defaultValue, bool forceSave) { if (Scribe.saving) Scribe.saved[label] = value; else value = (T)Scribe.saved[label]; }
	}

	public static class Scribe_Collections
	{
		public static void LookList<T>(ref List<T> list, string label, LookMode lookMode) { if (Scribe.saving) Scribe.saved[label] = list.ToList(); else list = ((List<T>)Scribe.saved[label]).ToList(); }
	}
}

namespace RimWorld
{
	public static class ThingDefOf { public static ThingDef Mote_ShotFlash = new(); }
	public static class DamageDefOf { public static DamageDef Rotting = new(); }
	public static class HediffDefOf { public static HediffDef Heatstroke = new(), Hypothermia = new(); }

	public class Building_Storage : ThingWithComps { }

	public static class FireUtility
	{
		public static void TryAttachFire(Thing t, float fireSize) => TryStartFireIn(t.Position, fireSize);
		/// <summary>
		/// Ignores fireSize and always spawns a Fire in this stub; RimWorld gives the new fire that
		/// size and can decline to start one.
		/// </summary>
		public static void TryStartFireIn(IntVec3 c, float fireSize) => GenSpawn.Spawn(ThingDef.Named("Fire"), c);
		public static bool IsBurning(Thing t) => t.Position.GetThingList().Any(f => f.def.defName == "Fire");
	}

	/// <summary>
	/// Broadcasts a signal even when the value is unchanged, unlike RimWorld, whose setter returns
	/// early when the value does not change.
	/// </summary>
	public class CompPowerTrader : ThingComp { public bool PowerOn { get; set { field = value; parent.BroadcastCompSignal(value ? "PowerTurnedOn" : "PowerTurnedOff"); } } = true; }
	public class CompFlickable : ThingComp { public bool SwitchIsOn { get; set { field = value; parent.BroadcastCompSignal(value ? "FlickedOn" : "FlickedOff"); } } = true; }
	public class CompRefuelable : ThingComp { public bool HasFuel = true; }
}
