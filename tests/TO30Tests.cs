using RoR2;
using TO30;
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
        var second = new CharacterVariantDef { variantComponents = [] };
        var dead = Game.SpawnAndKill(jellyfish, TO30Content.CharacterVariants.MOAJ, second);

        Assert.Equal(5, Game.summoned.Count);
        Assert.All(Game.summoned, master =>
        {
            Assert.Equal("JellyfishMaster", master.name);
            Assert.Equal(TeamIndex.Monster, master.body.teamComponent.teamIndex);
            Assert.Equal(dead.master.GetComponent<Inventory>().equipment, master.GetComponent<Inventory>().equipment);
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
    public void SpectralJellyfishLeavesOneJellyfishVariantWithItsEliteAndGold()
    {
        var dead = Game.SpawnAndKill(jellyfish, TO30Content.CharacterVariants.SpectralJellyfish);

        var master = Assert.Single(Game.summoned);
        Assert.Equal("JellyfishMaster", master.name);
        Assert.Equal(dead.master.GetComponent<Inventory>().equipment, master.GetComponent<Inventory>().equipment);
        Assert.Equal(100u, master.body.GetComponent<DeathRewards>().goldReward);
        var variant = Assert.Single(master.body.GetComponent<CharacterBodyVariantController>().GetCharacterVariantDefs());
        Assert.Contains(variant, CharacterVariantCatalog.FindCharacterVariantProvider(dead.gameObject).filteredVariants);
    }
}
