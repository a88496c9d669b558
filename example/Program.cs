/*
 * Builds a jellyfish from bare components and runs the mod against it in a fixed order: register
 * the master prefab, add the plugin so its Awake registers the variants, fire onLoad, then create
 * the run and the spawn manager. SpawnAndKill summons a master with preassigned variants, gives it
 * an elite and gold, and kills it. Main does this once per variant and prints each dead body and
 * whatever its death summoned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RoR2;
using TO30;
using UnityEngine;
using VAPI;

// The game's part: it fills the master catalog, loads the plugin, starts a run, then spawns and kills monsters.
public static class Game
{
    /// <summary>
    /// Every master that MasterSummon reports after Start lands here, including the one
    /// SpawnAndKill itself summons; SpawnAndKill clears the list just before the kill, so
    /// afterwards it holds only what that death summoned.
    /// </summary>
    public static readonly List<CharacterMaster> summoned = new();

    /// <summary>
    /// The suffixes are what the lookups match: JellyfishBody is the variant defs' bodyName and the
    /// variant catalog key, and JellyfishMaster is the name FindMasterIndex searches for. The
    /// prefab is not put in the catalog here.
    /// </summary>
    public static GameObject Monster(string name, BodyIndex bodyIndex)
    {
        var body = new GameObject(name + "Body");
        body.AddComponent<CharacterBody>().bodyIndex = bodyIndex;
        body.AddComponent<TeamComponent>();
        body.AddComponent<HealthComponent>();
        body.AddComponent<DeathRewards>();
        body.AddComponent<CharacterModel>();
        body.AddComponent<PrintController>();
        var master = new GameObject(name + "Master");
        master.AddComponent<CharacterMaster>().bodyPrefab = body;
        master.AddComponent<Inventory>();
        return master;
    }

    public static void Start()
    {
        MasterCatalog.masterPrefabs.Add(Monster("Jellyfish", 0));
        new GameObject("TO30").AddComponent<TO30Main>();
        // onLoad is a bare delegate invoked directly, so this works only after TO30Main.Awake, run
        // by the AddComponent above, has attached its handler; with no handler it is null and the
        // call throws.
        RoR2Application.onLoad();
        new GameObject("Run").AddComponent<Run>();
        new GameObject("VariantSpawnManager").AddComponent<VariantSpawnManager>();
        MasterSummon.onServerMasterSummonGlobal += summoned.Add;
    }

    public static CharacterBody SpawnAndKill(GameObject masterPrefab, params CharacterVariantDef[] variants)
    {
        var masterSummon = new MasterSummon { masterPrefab = masterPrefab, teamIndexOverride = TeamIndex.Monster };
        new VariantMasterSummon(masterSummon) { preassignedVariantDefs = variants };
        var body = masterSummon.Perform().body;
        // Set after the spawn but before the death, so anything the death copies from this body
        // sees this elite and the 100 gold.
        body.master.GetComponent<Inventory>().equipment = "EliteFireEquipment";
        body.GetComponent<DeathRewards>().goldReward = 100;
        summoned.Clear();
        body.GetComponent<HealthComponent>().Suicide();
        return body;
    }

    static void Main()
    {
        Start();
        var jellyfish = MasterCatalog.GetMasterPrefab(MasterCatalog.FindMasterIndex("JellyfishMaster"));
        foreach (var variant in new[] { TO30Content.CharacterVariants.MOAJ, TO30Content.CharacterVariants.SpectralJellyfish })
        {
            Print("Died:", SpawnAndKill(jellyfish, variant));
            summoned.ForEach(master => Print("  left:", master.body));
        }
    }

    static void Print(string what, CharacterBody body)
    {
        var variants = body.GetComponent<CharacterBodyVariantController>().GetCharacterVariantDefs().Select(def => def.name);
        var print = body.GetComponent<PrintController>();
        Console.WriteLine($"{what} {body.name} [{string.Join(", ", variants)}], team {body.teamComponent.teamIndex}, elite {body.master.GetComponent<Inventory>().equipment}, " +
            $"gold {body.GetComponent<DeathRewards>().goldReward}, print time {print.printTime}, height {print.maxPrintHeight}");
    }
}
