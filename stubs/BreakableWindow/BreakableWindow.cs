// Stand-in for the Breakable Windows asset: breaking the glass stops its collider from blocking.
using UnityEngine;

public class BreakableWindow : MonoBehaviour
{
    public void breakWindow()
    {
        var glass = GetComponent<Collider>();
        if (glass != null) glass.enabled = false;
    }
}
