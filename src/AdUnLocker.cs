/*
 * Drives a button that lets the player watch rewarded ads up to _limit times. A click requests a
 * rewarded ad from the scene's AdSystemFixed and shows it once loaded; a view is counted only when
 * the request's watched callback fires. The count is static, so every AdUnLocker shares it and it
 * outlives any single instance. Reaching the limit posts OnAllAdWhatched to the captured UI
 * context and hides the button. OnEnable picks the loaded, loading or limit state, and OnDisable
 * cancels the pending ad callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using Ads;

/// <summary>
/// Concrete UnityEvent&lt;int&gt; subclass so the event can be serialized and wired in the
/// Inspector; it carries the new watched count.
/// </summary>
[System.Serializable]
public class ActionInt : UnityEngine.Events.UnityEvent<int> { }

public class AdUnLocker : MonoBehaviour
{
	private Button _btn;

	[SerializeField] private GameObject _inLoadingState;

	[SerializeField] private GameObject _loadedState;

	private Ads.AdSystemFixed adsReference;

	[SerializeField] private int _limit;

	private static int _watchedCount = 0;

	public UnityEngine.Events.UnityEvent OnAllAdWhatched;

	public ActionInt OnWhatchedCountChange;

	/// <summary>
	/// True once the shared count is at or above _limit. With _limit set to 0 it is true from the
	/// start, and the button hides itself on enable.
	/// </summary>
	public bool ReachLimit
	{
		get
		{
			if(WhatchedCount >= _limit)
			{
				return true;
			}

			return false;
		}
	}

	public int WhatchedCount
	{
		get
		{
			return _watchedCount;
		}
		
		set
		{
			_watchedCount = value;
        }
	}

	private void Awake()
	{
		adsReference = AdSystemFixed.FindObjectOfType<AdSystemFixed>();
		if (adsReference != null)
		{
			Debug.Log("FOUND AD GAMEOBJECT");
		}
		else
		{
			Debug.LogError("NOT FOUND AD GAMEOBJECT");
        }


		_btn = GetComponent<Button>();
		_btn.onClick.AddListener(Watch);
	}

	public void Reach()
	{
		ChangeStateToReachedLimit();
	}

	private void OnEnable()
	{
		if (ReachLimit)
		{
			ChangeStateToReachedLimit();
		}
		else
		{
			if (adsReference.Reward.IsLoaded)
			{
				ChangeStateToLoaded();
			}
			else
			{
				ChangeStateToInLoading();
			}
		}
	}

	private void Watch()
	{
		Debug.Log("WATCH EVENT");

		// The callbacks run in this order of meaning. On load, true shows the ad and false shows
		// the loading state. There is no shown callback. A close without a reward returns to the
		// loading state, and a completed watch adds one to the count.
		adsReference.Reward.Request(string.Empty, ((result) => 
		{
			Debug.Log("LOADED CALLBACK EVENT");

			if (result)
			{
				ChangeStateToLoaded();
				adsReference.Reward.Show();
			}
			else
			{
				ChangeStateToInLoading();
			}
		}), null, 
		() =>
		{
			ChangeStateToInLoading();
        }, () => 
		{
			AddWatched();
		});
	}

	private void OnDisable()
	{
		adsReference.Reward.CancelRequest();
    }

    public void DisableBtn()
    {
        _loadedState.SetActive(false);
        _inLoadingState.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void EnableBtn()
    {
        _loadedState.SetActive(false);
        _inLoadingState.SetActive(false);
        this.gameObject.SetActive(true);
    }

    private void ChangeStateToLoaded()
	{
		_loadedState.SetActive(true);
		_btn.targetGraphic = _loadedState.GetComponent<Image>();
		_inLoadingState.SetActive(false);
    }

    private void ChangeStateToInLoading()
    {
		_loadedState.SetActive(false);
		_btn.targetGraphic = _inLoadingState.GetComponent<Image>();
        _inLoadingState.SetActive(true);
    }

	private void ChangeStateToReachedLimit()
	{
		_loadedState.SetActive(false);
		_inLoadingState.SetActive(false);
		this.gameObject.SetActive(false);
    }

	private void AddWatched()
	{
		Debug.Log("WATCHED ADD AND UNLOCKED SOMETHING");

		WhatchedCount++;
		OnWhatchedCountChange?.Invoke(WhatchedCount);

		if (ReachLimit)
		{
			if (OnAllAdWhatched != null)
			{
                // Posted rather than invoked, so listeners run later on the captured UI context
                // instead of inside this ad callback.
                AdSystemFixed.uiContext.Post(((o) => 
				{
					OnAllAdWhatched.Invoke();
                }), null);
				
			}

			// Deactivating this GameObject also triggers OnDisable, which cancels the reward
			// callbacks.
			ChangeStateToReachedLimit();
		}
		else
		{
			ChangeStateToInLoading();
		}
	}
}
