/*
 * Declares the mod's two jellyfish variants, each tied by bodyName to JellyfishBody, the key the
 * variant catalog files it under, and each listing the component types the variant controller adds
 * to a body given that def.
 */
using TO30.Components;
using VAPI;

namespace TO30;

public static class TO30Content
{
    public static class CharacterVariants
    {
        public static readonly CharacterVariantDef MOAJ = new()
        {
            name = "MOAJ",
            bodyName = "JellyfishBody",
            variantComponents = [typeof(MOAJSpawnJelliesOnDeath), typeof(ModifyPrintController)]
        };

        public static readonly CharacterVariantDef SpectralJellyfish = new()
        {
            name = "SpectralJellyfish",
            bodyName = "JellyfishBody",
            variantComponents = [typeof(SpectralJellyfishSpawnRandomLesserEnemyVariantOnDeath)]
        };
    }
}
