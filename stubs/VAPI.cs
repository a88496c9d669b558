// Stand-in for the variant library (VAPI): variant defs, their catalog, and the controller and summon that give a body its variants.
using System;
using System.Collections.Generic;
using RoR2;
using UnityEngine;

namespace VAPI;

public class CharacterVariantDef : ScriptableObject
{
    public string bodyName;
    public Type[] variantComponents;
}

public class VariantComponent : MonoBehaviour
{
    public class TargetComponentObjectAttribute : Attribute
    {
        public enum TargetObject { CharacterBody, Model }

        public readonly TargetObject targetObject;
        public bool useOnClient, useOnServer;

        public TargetComponentObjectAttribute(TargetObject targetObject) => this.targetObject = targetObject;
    }
}

public class CharacterBodyVariantController : MonoBehaviour
{
    CharacterVariantDef[] variantDefs;

    public CharacterVariantDef[] GetCharacterVariantDefs() => variantDefs;

    internal void AddVariants(CharacterVariantDef[] defs)
    {
        variantDefs = defs;
        foreach (var def in defs)
        {
            foreach (var type in def.variantComponents)
            {
                var target = (VariantComponent.TargetComponentObjectAttribute)Attribute.GetCustomAttribute(type, typeof(VariantComponent.TargetComponentObjectAttribute));
                if (target.useOnClient || target.useOnServer)
                {
                    var model = target.targetObject == VariantComponent.TargetComponentObjectAttribute.TargetObject.Model;
                    (model ? GetComponent<CharacterModel>().gameObject : gameObject).AddComponent(type);
                }
            }
        }
    }
}

public class CharacterVariantProvider
{
    public List<CharacterVariantDef> filteredVariants = new();
}

public static class CharacterVariantCatalog
{
    static readonly Dictionary<string, CharacterVariantProvider> providers = new();

    public static void AddCharacterVariants(params CharacterVariantDef[] defs)
    {
        foreach (var def in defs)
        {
            if (!providers.TryGetValue(def.bodyName, out var provider))
            {
                providers[def.bodyName] = provider = new();
            }
            provider.filteredVariants.Add(def);
        }
    }

    public static CharacterVariantProvider FindCharacterVariantProvider(GameObject bodyPrefab) => providers.GetValueOrDefault(bodyPrefab.name);
}

public class VariantMasterSummon
{
    public CharacterVariantDef[] preassignedVariantDefs;
    public DeathRewards summonerDeathRewards;
    public float deathRewardsCoefficient;
    public bool supressArrivalMessage, noGoldExpModifications, noItemReward;

    public VariantMasterSummon(MasterSummon masterSummon) => masterSummon.preSpawnSetupCallback += master => master.onBodyStart += OnBodyStart;

    void OnBodyStart(CharacterBody body)
    {
        body.gameObject.AddComponent<CharacterBodyVariantController>().AddVariants(preassignedVariantDefs);
        if (summonerDeathRewards)
        {
            body.GetComponent<DeathRewards>().goldReward = (uint)(summonerDeathRewards.goldReward * deathRewardsCoefficient);
        }
    }
}

public class VariantSpawnManager : MonoBehaviour
{
    public static VariantSpawnManager instance;

    public Xoroshiro128Plus variantSpawnRng = new(0);

    void Awake() => instance = this;
}
