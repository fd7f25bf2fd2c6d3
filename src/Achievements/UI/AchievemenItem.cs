/*
 * Shows one achievement as a UI row. Init copies the icon, name and description from an
 * IAchievementAbout and sets the slider range to 0..CompleteProgress. It then calls UpdateInfo,
 * which refreshes progress and text and tints the icon with the inactive colour until the
 * achievement is completed. Later refreshes come from calling UpdateInfo directly, or from
 * OnEnable, which refreshes only after Init has run.
 */
using UnityEngine;
using UnityEngine.UI;

using Achievements.UI;

namespace Achievements.UI
{
    public class AchievemenItem : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Slider _progrees;
        [SerializeField] private Text _description;
        [SerializeField] private Text _name;
        [SerializeField] private Color _unActiveColor;

        /// <summary>
        /// Completed icons are tinted white, which leaves the sprite's own colours as they are;
        /// uncompleted ones use the serialized _unActiveColor.
        /// </summary>
        private Color _activeColor = Color.white;

        /// <summary>
        /// Set at the end of Init; OnEnable checks it because the object can be enabled before Init
        /// has assigned _achievementAbout.
        /// </summary>
        private bool _inited;

		private IAchievementAbout _achievementAbout;

		public IAchievementAbout AchievementAbout => _achievementAbout;

        public void Init(IAchievementAbout achievement)
        {
            _achievementAbout = achievement;

            _progrees.maxValue = (float)_achievementAbout.CompleteProgress;
            _progrees.minValue = 0f;          

            AddIcon(_achievementAbout.Icon);
            AddDescription(_achievementAbout.Description);
			AddName(_achievementAbout.Name);

			// When CompleteProgress is exactly 1 the slider is hidden rather than filled.
			// Otherwise the current progress is shown; for example, progress 3 with
			// CompleteProgress 10 puts the handle at 0.3 of the bar.
			if (_achievementAbout.CompleteProgress == 1)
			{
				DisableProgress();
			}
			else
			{
				ChangeProgress(_achievementAbout.Progress);
			}

            // UpdateInfo sets the slider value again and also applies the completed or uncompleted
            // icon colour, which ChangeProgress alone does not do.
            UpdateInfo();

            _inited = true;
        }

        private void OnEnable()
        {
            if (_inited)
            {
                UpdateInfo();
            }
        }

		private void DisableProgress()
		{
			_progrees.gameObject.SetActive(false);
		}

        public void UpdateInfo()
        {
             _progrees.value = (float)_achievementAbout.Progress;
             AddDescription(_achievementAbout.Description);
             AddName(_achievementAbout.Name);
            
            if (!_achievementAbout.Completed)
            {
                SetUnCompletedState();
            }
            else
            {
                SetCompletedState();
            }
        }

        public void ChangeProgress(double value)
        {
				_progrees.value = (float)value;
         
        }

        private void SetUnCompletedState()
        {
            _icon.color = _unActiveColor;
        }

        private void SetCompletedState()
        {
            _icon.color = _activeColor;          
        }

        public void AddDescription(string text)
        {
            _description.text = text;
        }

        public void AddName(string text)
        {
            _name.text = text;
        }

        public void AddIcon(Sprite image)
        {
            _icon.sprite = image;
        }
    }
}
