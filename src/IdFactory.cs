/*
 * Hands out identifiers: NextId is a counter stored in PlayerPrefs, and RandomString builds
 * 8-character codes from uppercase letters and digits.
 */
using System;
using System.Linq;
using UnityEngine;

public class IdFactory : MonoBehaviour
{
    private const string PP_ID_KEY = "Id_Key";


    /// <summary>
    /// Each read increments and saves the counter, so two reads give two ids: the very first read
    /// returns 1, then 2, 3 and so on.
    /// </summary>
    public static int NextId
    {
        get
        {
            int id = 1;
            if (PlayerPrefs.HasKey(PP_ID_KEY))
            {
                id = PlayerPrefs.GetInt(PP_ID_KEY);
                id++;
            }
            PlayerPrefs.SetInt(PP_ID_KEY, id);
            return id;
        }
    }
    private static string _lastRandomString;
    private static readonly System.Random _random = new System.Random();
    public static string RandomString
    {
        get
        {
            string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            var result = new string(
                Enumerable.Repeat(chars, 8)
                          .Select(s => s[_random.Next(s.Length)])
                          .ToArray());

            // A result equal to the previous one is drawn again, so two reads in a row never
            // match, though older codes can recur.
            if (_lastRandomString == result) return RandomString;

            _lastRandomString = result;

            return result;
        }
    }
}
