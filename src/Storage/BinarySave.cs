/*
 * Writes and reads single objects to files with BinaryFormatter. Loading installs SaveBinder,
 * which resolves each type named in the stream and accepts only primitives, enums, strings,
 * decimals, DateTimes, arrays and System.Collections.Generic types made of those, or types from
 * the same assembly as the requested type. Any other type makes deserialization throw.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Storage
{
    public class BinarySave
    {
        public void Save<T>(string path, T obj) where T : class
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using FileStream fileStream = new FileStream(path, FileMode.Create);
            formatter.Serialize(fileStream, obj);
        }

        public T GetSave<T>(string path) where T : class
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveBinder(typeof(T));
            // A missing file gives null instead of an error; callers treat null as nothing saved.
            if (!File.Exists(path))
                return null;

            using FileStream fileStream = new FileStream(path, FileMode.Open);
            // The cast throws if the file holds an allowed type other than T.
            T o = (T)formatter.Deserialize(fileStream);
            return o;
        }

        private sealed class SaveBinder : SerializationBinder
        {
            private readonly Type _rootType;

            public SaveBinder(Type rootType)
            {
                _rootType = rootType;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                // The stream's assembly and type names are joined into an assembly-qualified name
                // for Type.GetType.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                // Unresolvable or disallowed types stop the load with a SerializationException.
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Type is not allowed in save data: " + typeName);
                return type;
            }

            private bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, checked again recursively.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());

                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
                    return true;

                // Generic collections such as List<ItemInfo> pass only when every type argument
                // passes too.
                if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                            return false;
                    }
                    return true;
                }

                // For example, a saved ItemInfo passes because it lives in the same assembly as
                // the requested ItemInfo.
                return type.Assembly == _rootType.Assembly;
            }
        }
    }
}
