/*
 * Builds and maintains the achievement list. Init spawns one AchievemenItem per IAchievementAbout
 * under _content, wires the hide button to the OnHideBtnClick event and starts hidden. UpdateInfo
 * refreshes every row and then reorders siblings so that completed achievements come before
 * uncompleted ones; OnEnable reorders again whenever the panel is shown. Rows are found by id
 * through GetAchievementItem, which matches the iOS id on non-Android platforms. On Android it
 * first maps an iOS id to its Android id via GetAndroidId.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Achievements.UI
{
    public class AchievementUI : MonoBehaviour, IAchievementUI
	{
		[SerializeField] private GameObject _achievementsItemPrefab;

		[SerializeField] private Transform _content;

		[SerializeField] private Button _hideBtn;

		/// <summary>
		/// Rows are kept in creation order. SortItems reads the first row's sibling index from this
		/// list as the start of the block it reorders.
		/// </summary>
		private List<AchievemenItem> _achievementItems = new List<AchievemenItem>();
        
        
        public event System.Action OnHideBtnClick;

		public void Init(List<IAchievementAbout> achievements)
		{
			foreach (var item in achievements)
			{
				AddAchievement(item);
			}

			_hideBtn.onClick.AddListener(HideBtnClick);

			// Init ends hidden, so the panel only appears after Shown is called.
			Hide();
		}

        public void Shown()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }


		private void HideBtnClick()
		{
            if(OnHideBtnClick != null)
            {
                OnHideBtnClick.Invoke();
            }
		}

		public void UpdateInfo()
		{
			foreach (var item in _achievementItems)
			{
				item.UpdateInfo();
			}

            SortItems();
		}

		public void AddAchievement(IAchievementAbout achievementAbout)
		{
			var achievement = InstantiatePrefab(_achievementsItemPrefab, _content).GetComponent<AchievemenItem>();
			achievement.Init(achievementAbout);

			_achievementItems.Add(achievement);
		}

		public void DellAchievement(string id)
		{
			var item = GetAchievementItem(id);

			// The row leaves the list before its GameObject is destroyed, so later UpdateInfo and
			// SortItems loops no longer reach it.
			_achievementItems.Remove(item);

			Destroy(item.gameObject);
		}

		private AchievemenItem GetAchievementItem(string  id)
		{
			if (Application.platform != RuntimePlatform.Android)
			{
				foreach (var item in _achievementItems)
				{
					if (item.AchievementAbout.IdIos.Equals(id))
					{
						return item;
					}
				}
			}
			else
			{
				// On Android the id may arrive as an iOS id, and GetAndroidId swaps it for the
				// matching Android id. When no row has that iOS id, the id is returned unchanged,
				// so an Android id passed directly still matches below.
				id = GetAndroidId(id);

				foreach (var item in _achievementItems)
				{
					if (item.AchievementAbout.IdAndroid.Equals(id))
					{
						return item;
					}
				}
			}

			return null;
		}

		public string GetAndroidId(string Ios)
		{
            foreach (var item in _achievementItems)
            {
                if (item.AchievementAbout.IdIos.Equals(Ios))
                {
                    return item.AchievementAbout.IdAndroid;
                }
            }

            return Ios;
		}

		private GameObject InstantiatePrefab(GameObject prefab, Transform parent)
		{
			var go = GameObject.Instantiate(prefab);
			go.transform.SetParent(parent);
			// SetParent keeps the world transform by default, which can alter localScale under a
			// scaled parent. Resetting rotation and scale afterwards keeps the prefab's own size
			// and orientation.
			go.transform.position = Vector3.zero;
			go.transform.rotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;

			return go;
		}

		private void OnEnable()
		{

			SortItems();
		}

        private void SortItems()
        {
            if (_achievementItems.Count <= 0)
            {
                return;
            }

            // These are deferred LINQ queries, evaluated in the loops below; each keeps list order
            // within its group.
            var completed = _achievementItems.Where(x => x.AchievementAbout.Completed);
            var unCompleted = _achievementItems.Where(x => !x.AchievementAbout.Completed);

            // The block starts at the first list row's current sibling index. Completed rows are
            // placed from there in list order, then uncompleted ones. For example, rows at indices
            // 2..5 whose second and fourth are completed end with those two at 2 and 3 and the
            // others at 4 and 5.
            var firstElementIndex = _achievementItems[0].transform.GetSiblingIndex();
            int successorElementIndex = firstElementIndex;
            foreach (var item in completed)
            {               
                item.transform.SetSiblingIndex(successorElementIndex);
                successorElementIndex++;
            }

            foreach (var item in unCompleted)
            {               
                item.transform.SetSiblingIndex(successorElementIndex);
                successorElementIndex++;
            }
        }      
    }
}
