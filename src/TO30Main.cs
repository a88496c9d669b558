/*
 * Registers both variants with the variant catalog when the plugin wakes, and defers adding
 * JellyfishMaster to the spectral jellyfish's weighted masters until onLoad fires, so the master
 * index is looked up only after load.
 */
using BepInEx;
using RoR2;
using TO30.Components;
using VAPI;

namespace TO30;

[BepInPlugin("TO30", "TO30", "1.0.0")]
public class TO30Main : BaseUnityPlugin
{
    void Awake()
    {
        TO30Log.Logger = Logger;
        CharacterVariantCatalog.AddCharacterVariants(TO30Content.CharacterVariants.MOAJ, TO30Content.CharacterVariants.SpectralJellyfish);
        RoR2Application.onLoad += () => SpectralJellyfishSpawnRandomLesserEnemyVariantOnDeath.AddWeightedMaster(MasterCatalog.FindMasterIndex("JellyfishMaster"));
    }
}
