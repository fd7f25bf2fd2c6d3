/*
 * Stores each object as one binary file in a GameData folder under the app's persistent data path,
 * naming files after the key plus a .dat extension. Init builds and creates the folder, and must
 * run before any save or load, since both build their path from it.
 */
using System.IO;
using UnityEngine;

namespace Storage
{
    public class StorageController : IStorageController
    {
        private string _dataPath;
        private string _fileFormat = ".dat";

        public void Init()
        {
            // Every player writes to persistentDataPath, the one folder it may always write to.
            _dataPath = Application.persistentDataPath;

            // The folder is made only when missing.
            _dataPath = _dataPath + "/GameData";
            if (!Directory.Exists(_dataPath))
            {
                Directory.CreateDirectory(_dataPath);
            }
            // The trailing slash lets names be appended directly: key X becomes the path ending in
            // /GameData/X.dat.
            _dataPath = _dataPath + "/";
        }

        public void SaveToFile<T>(string name, T obj) where T : class
        {
            // BinarySave keeps no state, so a new one per call is enough.
            BinarySave binarySave = new BinarySave();
            binarySave.Save(_dataPath + name + _fileFormat, obj);
        }

        public T GetFromFile<T>(string name) where T : class
        {
            BinarySave binarySave = new BinarySave();
            return binarySave.GetSave<T>(_dataPath + name + _fileFormat);
        }
    }
}
