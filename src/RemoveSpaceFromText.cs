/*
 * Converts text into enum-style names. The first letter of each word is capitalized, spaces and a
 * set of punctuation signs are removed, and a comma is placed before every newline. The result can
 * also be saved as a file under streamingAssetsPath. Both public methods feed the same private
 * converter.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class RemoveSpaceFromText
{
    public static string CorretForEnumFromText(string text, bool saveToFile = false)
    {
        return CorretForEnum(text, saveToFile);
    }

    public static string CorretForEnumFromFile(string path, bool saveToFile = false)
    {
        return CorretForEnum(File.ReadAllText(path, Encoding.UTF8), saveToFile);
    }

    private static string CorretForEnum(string text, bool saveToFile)
    {
        string corretedText = string.Empty;
        char temp = ' ';

        // temp holds the previous character and starts as a space, so a letter at the start or
        // after a space is capitalized, but a letter after a newline is not. For example, "big
        // red\n" becomes "BigRed,\n".
        foreach (char item in text)
        {
            if (Char.IsLetter(item) && temp == ' ')
            {
                corretedText += Char.ToUpper(item);
            }
            else if (item != '~' && item != '^' && item != ')' && item != '(' && item != '.' && item != '*' && item != '}' && item != '{' && item != '[' && item != ']' && item != '&' && item != '%' && item != '!' && item != '#')
            {
                corretedText += item;
            }
            temp = item;
        }

        corretedText = corretedText.Replace(" ", string.Empty).Replace("\\", string.Empty).Replace("'", string.Empty).Replace("\n", ",\n");
        if (saveToFile)
        {
            SaveToFile(corretedText);
        }
        return corretedText;
    }

    private static void SaveToFile(string text)
    {
        // The file name takes up to the first five characters of the result with newlines dropped;
        // Math.Min keeps Substring in range for short text.
        using (FileStream fs = File.Create(Application.streamingAssetsPath + "/CorretedForEnum-" + text.Substring(0, Math.Min(5, text.Length)).Replace("\n", string.Empty)))
        {
            Byte[] info = new UTF8Encoding(true).GetBytes(text);
            fs.Write(info, 0, info.Length);
        }
    }
}
