// Stand-in for the ZPlayerPrefs encrypted-PlayerPrefs wrapper (not the real script): the same
// calls handed on to UnityEngine.PlayerPrefs, without encryption.
using UnityEngine;

public static class ZPlayerPrefs
{
    public static void Initialize(string newPassword, string newSalt)
    {
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
