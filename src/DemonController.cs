/*
 * Spawns a demon prefab in front of the player, turned to face them, and destroys it two seconds
 * later through a coroutine on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DemonController : MonoBehaviour
{

    [SerializeField]
    private AudioClip _hit;
    [SerializeField]
    private AudioClip _voice;

    [SerializeField]
    private GameObject _demonPrefab;
    [SerializeField]
    private MonoHelper _help = new MonoHelper();

    private void Awake()
    {

    }
    public void CreateDemon()
    {
        Vector3 pos = SceneSingelton<PlayerController>.Instance.transform.position + SceneSingelton<PlayerController>.Instance.transform.forward * 2.6f;
        Vector3 direction = SceneSingelton<PlayerController>.Instance.transform.position - pos;


        Vector3 rotation = Quaternion.LookRotation(direction).eulerAngles;

        Quaternion quaternion = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
        // The spawn point is 2.6 units along the player's forward and 0.9 units lower, and the
        // rotation looks back along the reverse of that forward.
        GameObject demon = Instantiate(_demonPrefab, pos - Vector3.up * 0.9f, quaternion);
        StartCoroutine(DelyaedDestroy(demon));
    }

   

    IEnumerator DelyaedDestroy(GameObject go)
    {
        yield return new WaitForSeconds(2);
        Destroy(go);

    }

}
