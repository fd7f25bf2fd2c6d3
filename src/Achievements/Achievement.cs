/*
 * A Unity component holding one achievement's platform ids, icon, localized texts and progress.
 * Progress is kept between 0 and _completeProgress, and completion is reached only at that
 * ceiling. Writes through Completed, Progress and SetData all go through ChangeProgress, which
 * raises both events after each write, even when nothing changed.
 */
using System;
using UnityEngine;
using SocialPlatforms=UnityEngine.SocialPlatforms;


namespace Achievements {
    public class Achievement : MonoBehaviour, IAchievement,IAchievementAbout {
        [SerializeField] protected AchievementID _id;
        [SerializeField] protected string _idAndroid;
        [SerializeField] protected Sprite _icon;
        [SerializeField] protected LocalizatedText _name;
        [SerializeField] protected LocalizatedText _description;
        [SerializeField] protected bool _completed;
        [SerializeField] protected double _progress;
        [SerializeField] protected double _completeProgress = 1;

        public string Id {
            get {
                // On Android the separately configured Android id is used; every other platform
                // uses the enum name.
                if(Application.platform==RuntimePlatform.Android)
                    return _idAndroid;
                return _id.ToString();
                }
        }
        public string IdIos => _id.ToString();
        public string IdAndroid => _idAndroid;
        public Sprite Icon => _icon;
        public string Name => _name.ToString();
        public string Description => _description.ToString();

        public bool Completed { get => _completed;
            set { 
                // True moves progress to the ceiling; false resets it to 0.
                if(value)
                    ChangeProgress(_completeProgress);
                else 
                    ChangeProgress(0);
            } 
        }
        public double Progress { get => _progress;
            set=>ChangeProgress(value);
        }
        public double CompleteProgress => _completeProgress;

        public event Action<bool> OnCompleteChanged;
        public event Action<double> OnProgressChanged;

        /// <summary>
        /// Rescales saved progress onto this ceiling: 50 of 100 with _completeProgress 10 becomes
        /// 5.
        /// </summary>
        public void SetData(IAchievementData achievementData) => Progress = achievementData.Progress * _completeProgress / achievementData.CompleteProgress;
        private void ChangeProgress(double progress){
            // With a ceiling of 1, -0.2 is stored as 0 and not completed, while 1.5 is stored as 1
            // and completed.
            if(progress<_completeProgress) {
                _progress = progress<0? 0 : progress;
                _completed = false;
            }else {
                _progress = progress>_completeProgress ? _completeProgress : progress;
                _completed = true;
            }
            OnProgressChanged?.Invoke(_progress);
            OnCompleteChanged?.Invoke(_completed);
        }
        private void OnValidate() {
           // Editor-only renaming keeps the object's name starting with the enum id.
           if(!gameObject.name.StartsWith(_id.ToString())) 
                gameObject.name = _id.ToString();
        }
    }
}
