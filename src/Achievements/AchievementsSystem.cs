/*
 * A cross-scene singleton facade. Awake creates the default controller and loads the Achievements
 * scene, and the controller is initialized only in the load callback, so calls made before then
 * reach a controller whose lists and UI are still unset. Each public method forwards to the
 * controller. The AchievementID overloads pass the enum name, which is the iOS id that the
 * controller maps on Android.
 */
using UnityEngine;
using Scene;





namespace Achievements {
    public class AchievementsSystem : CrossSceneSingelton<AchievementsSystem> {
        private IAchievementsController _achievementsController;

        private void Awake() => Init(new AchievementsDefauldController());

        private void Init(IAchievementsController achievementsController) {
            _achievementsController = achievementsController;
            // Controller setup waits for the scene because Init looks up the scene's container and
            // UI objects.
            ScenesService.LoadScene(ScenesName.Achievements,null,
                () => _achievementsController.Init());
        }
        public void ShownUI() => _achievementsController.ShownUI();

        public void HideUI() => _achievementsController.HideUI();

        public void ChangeCompletness(AchievementID id, double progress)
            => _achievementsController.ChangeCompletness(id.ToString(),progress);
        public void ChangeCompletness(string id, double progress)
            => _achievementsController.ChangeCompletness(id,progress);
        public void SetCompleted(AchievementID id)
            => _achievementsController.SetCompleted(id.ToString());
        public void SetCompleted(string id)
            => _achievementsController.SetCompleted(id);

        public bool GetAchiementCompletness(AchievementID id)
            => _achievementsController.GetAchiementCompletness(id.ToString());
        public bool GetAchiementCompletness(string id)
            => _achievementsController.GetAchiementCompletness(id);
        public double GetAchiementProgress(AchievementID id)
            => _achievementsController.GetAchiementProgress(id.ToString());
        public double GetAchiementProgress(string id)
            => _achievementsController.GetAchiementProgress(id);
    }
}
