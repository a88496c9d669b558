/*
 * xUnit facts that summon a variant jellyfish through Game.SpawnAndKill and then check
 * Game.summoned, the masters created while it died. The static constructor starts the game once
 * for the class. Catalogs, the weighted master list and summoned are all shared, so each fact
 * reads summoned right after its own kill.
 */
using System;
using System.IO;
using RoR2;
using RoR2.ExpansionManagement;
using TO30;
using TO30.Components;
using UnityEngine;
using VAPI;
using Xunit;

// One class, as the catalogs and registries are static and Game starts once.
public class TO30Tests
{
    static readonly GameObject jellyfish;

    static TO30Tests()
    {
        Game.Start();
        jellyfish = MasterCatalog.GetMasterPrefab(MasterCatalog.FindMasterIndex("JellyfishMaster"));
    }

    [Fact]
    public void MOAJLeavesFiveJelliesWithItsTeamEliteGoldShareAndOtherVariants()
    {
        // This def has no bodyName and is never registered; it is only preassigned beside MOAJ, to
        // check that the jellies MOAJ leaves carry the other variants but not MOAJ itself.
        var second = new CharacterVariantDef { variantComponents = [] };
        var dead = Game.SpawnAndKill(jellyfish, TO30Content.CharacterVariants.MOAJ, second);

        Assert.Equal(5, Game.summoned.Count);
        Assert.All(Game.summoned, master =>
        {
            Assert.Equal("JellyfishMaster", master.name);
            Assert.Equal(TeamIndex.Monster, master.body.teamComponent.teamIndex);
            Assert.Equal(dead.master.GetComponent<Inventory>().equipment, master.GetComponent<Inventory>().equipment);
            // 20 is the 100 gold that SpawnAndKill gives the dead MOAJ, split across its five
            // jellies (100 / 5).
            Assert.Equal(20u, master.body.GetComponent<DeathRewards>().goldReward);
            Assert.Equal([second], master.body.GetComponent<CharacterBodyVariantController>().GetCharacterVariantDefs());
        });
    }

    [Fact]
    public void MOAJPrintsSlowly()
    {
        var print = Game.SpawnAndKill(jellyfish, TO30Content.CharacterVariants.MOAJ).GetComponent<PrintController>();

        Assert.Equal((25f, 100f), (print.printTime, print.maxPrintHeight));
    }

    [Fact]
    public void SpectralJellyfishLeavesItsEnemyCountOfJellyfishVariantsWithItsEliteAndGold()
    {
        var dead = Game.SpawnAndKill(jellyfish, TO30Content.CharacterVariants.SpectralJellyfish);

        var master = Assert.Single(Game.summoned);
        Assert.Equal("JellyfishMaster", master.name);
        Assert.Equal(dead.master.GetComponent<Inventory>().equipment, master.GetComponent<Inventory>().equipment);
        // A single summon keeps the whole 100 gold, with no split.
        Assert.Equal(100u, master.body.GetComponent<DeathRewards>().goldReward);
        var variant = Assert.Single(master.body.GetComponent<CharacterBodyVariantController>().GetCharacterVariantDefs());
        Assert.Contains(variant, CharacterVariantCatalog.FindCharacterVariantProvider(dead.gameObject).filteredVariants);

        // Suicide leaves the dead body and its components in place, so raising enemyCount and
        // killing it again must summon exactly that many, here 2.
        dead.GetComponent<SpectralJellyfishSpawnRandomLesserEnemyVariantOnDeath>().enemyCount = 2;
        Game.summoned.Clear();
        dead.GetComponent<HealthComponent>().Suicide();
        Assert.Equal(2, Game.summoned.Count);
    }

    [Fact]
    public void MOAJWithNoAiMasterForItsBodySummonsNothing()
    {
        // Orphan is never added to the master catalog, so no catalog master has body index 1 and
        // MOAJ has nothing to summon.
        Game.SpawnAndKill(Game.Monster("Orphan", (BodyIndex)1), TO30Content.CharacterVariants.MOAJ);

        Assert.Empty(Game.summoned);
    }

    [Fact]
    public void SpectralJellyfishRollsOnlyMastersOfEnabledExpansionsAndLogsABodyWithNoVariants()
    {
        var expansion = new ExpansionDef();
        var expansionMaster = Game.Monster("Expansion", (BodyIndex)2);
        expansionMaster.AddComponent<ExpansionRequirementComponent>().requiredExpansion = expansion;
        MasterCatalog.masterPrefabs.Add(expansionMaster);
        // The huge weight makes the roll land on this master once its expansion is enabled; until
        // then it must never be chosen.
        SpectralJellyfishSpawnRandomLesserEnemyVariantOnDeath.AddWeightedMaster(MasterCatalog.FindMasterIndex("ExpansionMaster"), 1e6f);

        Game.SpawnAndKill(jellyfish, TO30Content.CharacterVariants.SpectralJellyfish);
        // With the expansion not enabled, the jellyfish is the only eligible master.
        Assert.Equal("JellyfishMaster", Assert.Single(Game.summoned).name);

        var error = new StringWriter();
        // The expected error is read from Console's error stream.
        Console.SetError(error);
        Run.instance.enabledExpansions.Add(expansion);
        Game.SpawnAndKill(jellyfish, TO30Content.CharacterVariants.SpectralJellyfish);
        // Removed again, so later facts sharing Run.instance see no expansion enabled.
        Run.instance.enabledExpansions.Remove(expansion);

        // ExpansionBody has no variant provider, so the test expects nothing summoned and an error
        // logged instead.
        Assert.Empty(Game.summoned);
        Assert.Contains("has no variant def provider", error.ToString());
    }
}
