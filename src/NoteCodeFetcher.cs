/*
 * Cuts length digits, starting at startCharacter, from the generated code and formats them into
 * both language templates of a note. For example, code "483920" with start 2 and length 2 gives
 * "39". The generator fills its code in Awake, so it is ready by Start.
 */
using UnityEngine;

public class NoteCodeFetcher : MonoBehaviour
{
    [SerializeField] private LocalizatedText textToPasteTo;
    [SerializeField] private NumbericCodeGenerator generator;
    [SerializeField] private int startCharacter;
    [SerializeField] private int length;

    [SerializeField] private Note note;



    // Start is called before the first frame update
    void Start()
    {
        var stringToPaste = generator.GeneratedCode.Substring(startCharacter,length);

        note.Text = new LocalizatedText(string.Format(textToPasteTo.RusText, stringToPaste), string.Format(textToPasteTo.EngText, stringToPaste));
    }
}
