/*
 * Keeps one save holder alive across scene loads. Awake fills Save and GarantedSave from their
 * files under persistentDataPath, and each Save method rewrites its whole file.
 */
using System.IO;
using System.Text.Json;
using UnityEngine;

public class SaveLoader : MonoBehaviour
{
    public SaveInfo Save;
    public GarantedInfo GarantedSave;
    /// <summary>
    /// IncludeFields is needed because the save classes use public fields, which the serializer
    /// would otherwise skip.
    /// </summary>
    static JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

    void Awake()
    {
        // A later copy is destroyed, so the first one and its loaded data stay.
        if (Virtual.Save != null && Virtual.Save != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
        Virtual.Save = this;
        DontDestroyOnLoad(gameObject);
        // A missing file keeps the values that were already set.
        if (File.Exists(Application.persistentDataPath + "/Save.ks"))
        {
            Save = JsonSerializer.Deserialize<SaveInfo>(File.ReadAllText(Application.persistentDataPath + "/Save.ks"), Options);
        }
        if (File.Exists(Application.persistentDataPath + "/Garanted.ks"))
        {
            GarantedSave = JsonSerializer.Deserialize<GarantedInfo>(File.ReadAllText(Application.persistentDataPath + "/Garanted.ks"), Options);
        }
    }
    public void SaveGaranted()
    {
        File.WriteAllText(Application.persistentDataPath + "/Garanted.ks", JsonSerializer.Serialize(GarantedSave, Options));
    }
    public void SavePlayerInfo()
    {
        File.WriteAllText(Application.persistentDataPath + "/Save.ks", JsonSerializer.Serialize(Save, Options));
    }
}
