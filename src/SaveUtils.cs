/*
 * Reads and writes files under Application.persistentDataPath by file name, either as
 * BinaryFormatter-serialized objects or as raw JSON text.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class SaveUtils {
    public static void Save(string fileName, object savingObject) {
        var path = Path.Combine(Application.persistentDataPath, fileName);
        // FileMode.Create overwrites any existing file of that name.
        using (var stream = File.Open(path, FileMode.Create)) {
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, savingObject);
        }
    }
    
    public static T Load<T>(string fileName, T defaultObject) {
        var path = Path.Combine(Application.persistentDataPath, fileName);
        if (File.Exists(path)) {
            using (var stream = File.Open(path, FileMode.Open)) {
                var formatter = new BinaryFormatter();
                // The cast throws InvalidCastException if the file holds a type other than T. A
                // missing file returns defaultObject instead.
                return (T) formatter.Deserialize(stream);
            }
        }
        return defaultObject;
    }
    
    public static void SaveJSON(string fileName, string dataJson) {
        var path = Path.Combine(Application.persistentDataPath, fileName);
        File.WriteAllText (path, dataJson);
    }
    
    public static string LoadJSON(string fileName, string defautJson) {
        var path = Path.Combine(Application.persistentDataPath, fileName);
        return File.Exists(path) ? File.ReadAllText (path) : defautJson;
    }

    public static void Delete(string fileName) {
        var path = Path.Combine(Application.persistentDataPath, fileName);
        // File.Delete does nothing when the file does not exist.
        File.Delete(path);
    }
}
