/*
 * A serializable pair of Android and iOS identifiers; the one-string constructor uses the same
 * value for both. CurrentPlatformId picks a value from Application.platform.
 */
using System;
using UnityEngine;

[Serializable]
public class Id
{
    private string _androidId;

    private string _iosId;

    public Id(string androidId, string iosId)
    {
        _androidId = androidId;
        _iosId = iosId;
    }

    public Id(string sameIds)
    {
        _androidId = sameIds;
        _iosId = sameIds;
    }
    
    public string UnexpectedPlatformId { get { return "unexpected_platform"; } }
    public string AndroidId { get { return _androidId; } }
    public string IosId { get { return _iosId; } }

    public string CurrentPlatformId
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return _androidId;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return _iosId;
            }
            // Any platform other than an Android or iPhone player, including the editor, gets this
            // fixed string.
            return UnexpectedPlatformId;
        }
    }
}
