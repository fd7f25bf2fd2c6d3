/*
 * Component holding one public string field, _key, with no behaviour of its own.
 */
using UnityEngine;

public class OneSignalController : MonoBehaviour {

    public string _key;

}
