/*
 * A cross-scene singleton whose coroutine, started in Awake, raises OnUpdate about once a second
 * for as long as the object lives.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Analytics
{
    public class SessionTimeUpdate : CrossSceneSingelton<SessionTimeUpdate>
    {
        public event Action OnUpdate;

        public void Awake()
        {
            StartCoroutine(UpdateSessionTime());
        }

        private IEnumerator UpdateSessionTime()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);

                if (OnUpdate != null) OnUpdate();
            }
        }
    }
}
