/*
 * When this runs on the character model, it slows the model's PrintController spawn effect,
 * setting its print time to 25 and its maximum height to 100. Awake caches the CharacterModel, and
 * Start changes the controller only if one exists.
 */
using RoR2;
using UnityEngine;
using VAPI;

namespace TO30.Components;

[VariantComponent.TargetComponentObject(VariantComponent.TargetComponentObjectAttribute.TargetObject.Model, useOnClient = true)]
public class ModifyPrintController : VariantComponent
{
    CharacterModel _characterModel;

    void Awake() => _characterModel = GetComponent<CharacterModel>();

    void Start()
    {
        var printController = _characterModel.GetComponent<PrintController>();
        if (printController)
        {
            printController.printTime = 25f;
            printController.maxPrintHeight = 100f;
        }
    }
}
