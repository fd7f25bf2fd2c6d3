/*
 * Takes a slice of the generated code and hands it, the same for both languages, as a description
 * filler to the PickUpComponent on this object. The generator sets the code in its Awake, so it
 * exists by Start.
 */
using UnityEngine;

public class PickupCodeFetcher : MonoBehaviour
{
    private PickUpComponent pickupToChange;
    [SerializeField] private NumbericCodeGenerator generator;
    [SerializeField] private int startCharacter;
    [SerializeField] private int length;
    // Start is called before the first frame update
    void Start()
    {
        pickupToChange = GetComponent<PickUpComponent>();

        string stringToPaste = generator.GeneratedCode.Substring(startCharacter, length);
        pickupToChange.AddItemDescriptionFiller(new LocalizatedText(stringToPaste, stringToPaste));
    }
}
