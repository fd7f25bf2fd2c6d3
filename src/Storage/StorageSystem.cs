/*
 * Cross-scene singleton that forwards saves and loads to an IStorageController. Awake installs the
 * file-based controller, and Init can swap in another one; calls made before either leave
 * _storageController null.
 */
namespace Storage
{
    public class StorageSystem : CrossSceneSingelton<StorageSystem>
    {
        private IStorageController _storageController;

        private void Awake()
        {
            // The default file store is set up as soon as the object wakes.
            Init(new StorageController());
        }

        public void Init(IStorageController storageController)
        {
            _storageController = storageController;
            // The controller is initialized here, so callers pass it uninitialized.
            _storageController.Init();
        }

        public void SaveToFile<T>(string name, T obj) where T : class
        {
            _storageController.SaveToFile(name, obj);
        }

        public T GetFromFile<T>(string name) where T : class
        {
            return _storageController.GetFromFile<T>(name);
        } 
    }
}
