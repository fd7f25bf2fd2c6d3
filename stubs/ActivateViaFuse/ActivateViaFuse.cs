// Stand-in for the gaze "fuse" activation script that HideComponent requires; nothing in the project calls it.
using UnityEngine;

public class ActivateViaFuse : MonoBehaviour { }
