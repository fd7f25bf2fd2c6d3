/*
 * Builds a string of numbersCount random decimal digits in Awake. Each Random.Range(0, 10) call
 * yields 0 to 9, and because the result is a string, any leading zeros are kept.
 */
using UnityEngine;

public class NumbericCodeGenerator : MonoBehaviour
{
    [SerializeField]private int numbersCount = 6;

    private string generatedCode;

    public string GeneratedCode { get => generatedCode; }

    private void Awake()
    {
        Generate();
    }

    public void Generate()
    {
        generatedCode = string.Empty;
        for(int i=0;i<numbersCount;i++)
        {
            generatedCode += UnityEngine.Random.Range(0, 10).ToString();
        }
    }
}
