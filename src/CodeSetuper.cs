using UnityEngine;

public class CodeSetuper : MonoBehaviour
{
    [SerializeField] private CodeLock lockToSetTo;
    [SerializeField] private NumbericCodeGenerator generator;
    // Start is called before the first frame update
    void Start()
    {
        // Uses the same digits for both languages. It runs in Start, so the generator has already
        // produced the code in its Awake.
        lockToSetTo.Password = new LocalizatedText(generator.GeneratedCode, generator.GeneratedCode);
    }
}
