/*
 * Modal for ad removal that closes on its cancel button or whenever Purchasing reports a purchase
 * while it is visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NoAdsPopup : MonoBehaviour {

    [SerializeField] private Button _buyBtn;
    [SerializeField] private Button _restoreBtn;
    [SerializeField] private Button _cancelBtn;

    private void Awake()
    {
        _cancelBtn.onClick.AddListener(Hide);
    }

    private void OnEnable()
    {
        // Subscribes only while active, so a purchase of any product closes the popup; the string
        // overload of Hide exists to match OnPurchased's signature.
        Purchasing.Instance.OnPurchased += Hide;
    }

    private void OnDisable()
    {
        Purchasing.Instance.OnPurchased -= Hide;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Hide(string id)
    {
        gameObject.SetActive(false);
    }

    private IEnumerator Delay(float time, System.Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    public void Shown()
    {
        gameObject.SetActive(true);
    }

}
