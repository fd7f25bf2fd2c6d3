/*
 * Contract for a named object store: Init must run before SaveToFile or GetFromFile.
 */
namespace Storage
{
    public interface IStorageController
    {
        public void Init();
        public void SaveToFile<T>(string name, T obj) where T : class;
        public T GetFromFile<T>(string name) where T : class;
    }
}
