/*
 * Spawns enemies on the server when the body it sits on dies, picking one master at random from a
 * registry shared by all instances. AddWeightedMaster fills the static registry, and an instance
 * only sees masters added before its Awake runs. Awake builds a weighted selection of the masters
 * that can spawn in the current run. Start rolls one master and looks up its variant provider
 * ahead of time, using VariantSpawnManager's rng. OnKilledServer then spawns enemyCount of that
 * master, each with its own random variant, on the dead body's team and with its elite status.
 */
using System.Collections.Generic;
using RoR2;
using RoR2.ExpansionManagement;
using UnityEngine;
using VAPI;

namespace TO30.Components;

[AddComponentMenu("")]
[VariantComponent.TargetComponentObject(VariantComponent.TargetComponentObjectAttribute.TargetObject.CharacterBody, useOnClient = false, useOnServer = true)]
public sealed class SpectralJellyfishSpawnRandomLesserEnemyVariantOnDeath : VariantComponent, IOnKilledServerReceiver
{
    public int enemyCount = 1;

    public CharacterBody characterBody { get; private set; }
    public DeathRewards deathRewards { get; private set; }

    /// <summary>
    /// The comparer matches entries by masterIndex only, so registering an index twice keeps the
    /// first weight; HashSet.Add does not replace an existing entry.
    /// </summary>
    private static readonly HashSet<WeightedMaster> _allMastersThatMaySpawn = new(WeightedMaster.GetEqualityComparer());
    /// <summary>
    /// Awake replaces this initial value with a selection sized to the registry.
    /// </summary>
    private WeightedSelection<MasterCatalog.MasterIndex> _masterSelection = new(8);
    private GameObject _chosenMasterPrefab;
    private CharacterVariantProvider _chosenMonsterVariantDefProvider;

    public static void AddWeightedMaster(MasterCatalog.MasterIndex master, float weight = 1f)
    {
        // The none index is dropped so it never enters the selection.
        if (master == MasterCatalog.MasterIndex.none)
        {
            return;
        }

        _allMastersThatMaySpawn.Add(new WeightedMaster
        {
            masterIndex = master,
            weight = weight
        });
    }

    void Awake()
    {
        characterBody = GetComponent<CharacterBody>();
        deathRewards = GetComponent<DeathRewards>();

        _masterSelection = new WeightedSelection<MasterCatalog.MasterIndex>(_allMastersThatMaySpawn.Count);

        foreach (var weightedMaster in _allMastersThatMaySpawn)
        {
            if (!weightedMaster.IsAvailable())
            {
                continue;
            }

            // Masters that fail IsAvailable are left out, so the selection can hold fewer choices
            // than the registry.
            _masterSelection.AddChoice(weightedMaster.masterIndex, weightedMaster.weight);
        }
    }

    void Start()
    {
        // Without a VariantSpawnManager nothing is chosen, and OnKilledServer later spawns
        // nothing.
        if (VariantSpawnManager.instance)
        {
            // Grab this ahead of time so we can guarantee the same result
            _chosenMasterPrefab = GetMasterPrefab(VariantSpawnManager.instance.variantSpawnRng.nextNormalizedFloat);

            if (!_chosenMasterPrefab)
            {
                return;
            }

            var chosenMasterComponent = _chosenMasterPrefab.GetComponent<CharacterMaster>();

            // A master with no body prefab leaves the provider null, which also makes
            // OnKilledServer skip spawning.
            if (!chosenMasterComponent.bodyPrefab)
            {
                return;
            }

            _chosenMonsterVariantDefProvider = CharacterVariantCatalog.FindCharacterVariantProvider(chosenMasterComponent.bodyPrefab);
            if (_chosenMonsterVariantDefProvider == null)
            {
                TO30Log.Error($"{this} rolled a {_chosenMasterPrefab} to spawn but said master's body has no variant def provider!");
                return;
            }
        }
    }

    /// <summary>
    /// Evaluate maps a value in [0,1) onto the choices by cumulative weight. For example, with
    /// weights 1 and 3, a value of 0.2 falls in the first quarter and picks the first master.
    /// </summary>
    GameObject GetMasterPrefab(float normalizedIndex)
    {
        return MasterCatalog.GetMasterPrefab(_masterSelection.Evaluate(normalizedIndex));
    }

    public void OnKilledServer(DamageReport damageReport)
    {
        // Death spawns only when Start managed to choose both a master prefab and a variant
        // provider.
        if (_chosenMasterPrefab == null || _chosenMonsterVariantDefProvider == null || !VariantSpawnManager.instance)
        {
            return;
        }

        for (var i = 0; i < enemyCount; ++i)
        {
            var offset = 5f * Random.insideUnitSphere;
            var spawnPosition = characterBody.corePosition + offset;
            var masterSummon = new MasterSummon
            {
                useAmbientLevel = false,
                ignoreTeamMemberLimit = true,
                teamIndexOverride = characterBody.teamComponent.teamIndex,
                position = spawnPosition,
                masterPrefab = _chosenMasterPrefab,
                preSpawnSetupCallback = PreSpawnSetupCallback,
                summonerBodyObject = null
            };

            // RangeInt's upper bound is exclusive, so the index runs from 0 to Count minus 1. The
            // variant is rolled anew for each spawned enemy.
            var variantDef = _chosenMonsterVariantDefProvider.filteredVariants[VariantSpawnManager.instance.variantSpawnRng.RangeInt(0, _chosenMonsterVariantDefProvider.filteredVariants.Count)];
            var variantMasterSummon = new VariantMasterSummon(masterSummon);

            // The full coefficient applies here, but the flags below turn off the gold and
            // experience changes and the item reward.
            variantMasterSummon.deathRewardsCoefficient = 1f;
            variantMasterSummon.summonerDeathRewards = deathRewards;
            variantMasterSummon.preassignedVariantDefs = [variantDef];
            variantMasterSummon.supressArrivalMessage = true;
            variantMasterSummon.noGoldExpModifications = true;
            variantMasterSummon.noItemReward = true;

            masterSummon.Perform();
        }
    }

    void PreSpawnSetupCallback(CharacterMaster master)
    {
        if (characterBody.master)
        {
            Util.CopyEliteStatus(characterBody.master.gameObject, master.gameObject);
        }
    }

    private struct WeightedMaster
    {
        public MasterCatalog.MasterIndex masterIndex;
        public float weight;

        public static IEqualityComparer<WeightedMaster> GetEqualityComparer()
        {
            return default(WeightedMasterComparer);
        }

        public bool IsAvailable()
        {
            // Outside a run every master counts as unavailable, so an Awake with no run builds an
            // empty selection.
            if (!Run.instance)
            {
                return false;
            }

            var masterPrefab = MasterCatalog.GetMasterPrefab(masterIndex);
            if (!masterPrefab || !masterPrefab.TryGetComponent(out CharacterMaster master))
            {
                return false;
            }

            // Expansion requirements are checked on the master prefab and then again on its body
            // prefab; either one can block the master.
            if (masterPrefab.TryGetComponent(out ExpansionRequirementComponent expansionRequirement))
            {
                if (expansionRequirement.requiredExpansion && !Run.instance.IsExpansionEnabled(expansionRequirement.requiredExpansion))
                {
                    return false;
                }
            }

            if (!master.bodyPrefab)
            {
                return false;
            }

            if (master.bodyPrefab.TryGetComponent(out expansionRequirement))
            {
                if (expansionRequirement.requiredExpansion && !Run.instance.IsExpansionEnabled(expansionRequirement.requiredExpansion))
                {
                    return false;
                }
            }

            return true;
        }

        private struct WeightedMasterComparer : IEqualityComparer<WeightedMaster>
        {
            /// <summary>
            /// Weight is ignored here, so two entries with the same master index count as equal.
            /// </summary>
            public bool Equals(WeightedMaster x, WeightedMaster y)
            {
                return x.masterIndex == y.masterIndex;
            }

            public int GetHashCode(WeightedMaster obj)
            {
                return obj.masterIndex.GetHashCode();
            }
        }
    }
}
