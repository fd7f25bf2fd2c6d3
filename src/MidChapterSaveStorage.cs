/*
 * Holds a settable far-corridor flag, which ChapterTwo sets and reads through its SaveStorage, and
 * a serializable group of door keys that are initialized and activated together.
 */
using UnityEngine;
using System.Collections.Generic;

public class MidChapterSaveStorage : MonoBehaviour
{
    public bool HasOpenedFarCorridor { get; set; }
}

[System.Serializable]
public class MainLock
{
    [SerializeField]
    private List<QuestSystems.DoorKey> mainKeys;

    private bool isUnlocked;

    public void Init()
    {
        // Each key's Init hides its key object and hands its item to its door; a null mainKeys
        // list throws here.
        foreach (var item in mainKeys)
        {
            item.Init();
        }
    }

    public void Activate()
    {
        foreach (var item in mainKeys)
        {
            item.Activate();
        }
    }
}
