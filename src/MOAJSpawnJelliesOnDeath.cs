/*
 * Runs on the server when the body it sits on dies, spawning jellyCount copies of that body's AI
 * master scattered around it. The copies join the same team and take its elite status. Each copy
 * gets every variant the dead body had except MOAJ. Awake caches the components used later, and
 * OnKilledServer builds each summon. RetrieveVariantDefsExceptMOAJ and PreSpawnSetupCallback
 * supply each summon's variants and elite setup.
 */
using System.Collections.Generic;
using RoR2;
using UnityEngine;
using VAPI;

namespace TO30.Components;

[AddComponentMenu("")]
[VariantComponent.TargetComponentObject(VariantComponent.TargetComponentObjectAttribute.TargetObject.CharacterBody, useOnClient = false, useOnServer = true)]
public class MOAJSpawnJelliesOnDeath : VariantComponent, IOnKilledServerReceiver
{
    public int jellyCount = 5;

    public CharacterBody characterBody { get; private set; }
    public DeathRewards deathRewards { get; private set; }
    public CharacterBodyVariantController variantBodyController { get; private set; }

    void Awake()
    {
        characterBody = GetComponent<CharacterBody>();
        deathRewards = GetComponent<DeathRewards>();
        variantBodyController = GetComponent<CharacterBodyVariantController>();
    }

    public void OnKilledServer(DamageReport damageReport)
    {
        // The master is looked up from the dying body's own body index; if the body has no AI
        // master, nothing spawns.
        var aiMasterPrefab = MasterCatalog.GetMasterPrefab(MasterCatalog.FindAiMasterIndexForBody(characterBody.bodyIndex));
        if (!aiMasterPrefab)
        {
            return;
        }

        for (var i = 0; i < jellyCount; ++i)
        {
            // insideUnitSphere has length at most 1, so each spawn lands within 5 units of the
            // core position in any direction, including above or below it.
            var offset = 5f * Random.insideUnitSphere;
            var spawnPosition = characterBody.corePosition + offset;
            var masterSummon = new MasterSummon
            {
                useAmbientLevel = false,
                teamIndexOverride = characterBody.teamComponent.teamIndex,
                ignoreTeamMemberLimit = true,
                position = spawnPosition,
                masterPrefab = aiMasterPrefab,
                preSpawnSetupCallback = PreSpawnSetupCallback,
                summonerBodyObject = null
            };

            var variantMasterSummon = new VariantMasterSummon(masterSummon);
            // Each copy gets a coefficient of 0.2 when the dying body has DeathRewards, and 1 when
            // it has none.
            variantMasterSummon.deathRewardsCoefficient = deathRewards ? 0.2f : 1f;
            variantMasterSummon.summonerDeathRewards = deathRewards;
            variantMasterSummon.supressArrivalMessage = true;
            // This is called inside the loop, so each copy gets its own freshly built array.
            variantMasterSummon.preassignedVariantDefs = RetrieveVariantDefsExceptMOAJ();

            masterSummon.Perform();
        }
    }

    CharacterVariantDef[] RetrieveVariantDefsExceptMOAJ()
    {
        // The pooled list goes back to the pool when the method exits, so each return copies it
        // out with ToArray first.
        using var _ = HG.CollectionPool<CharacterVariantDef, List<CharacterVariantDef>>.RentCollection(out var list);

        if (!variantBodyController)
        {
            // With no variant controller on the body, the copies get an empty variant array.
            return list.ToArray();
        }

        var defs = variantBodyController.GetCharacterVariantDefs();
        foreach (var def in defs)
        {
            if (def == TO30Content.CharacterVariants.MOAJ)
            {
                continue;
            }

            list.Add(def);
        }

        return list.ToArray();
    }

    void PreSpawnSetupCallback(CharacterMaster master)
    {
        // Elite status is copied only if the dying body still has a master.
        if (characterBody.master)
        {
            Util.CopyEliteStatus(characterBody.master.gameObject, master.gameObject);
        }
    }
}
