/*
 * Stores typed values in PlayerPrefs, passing both the key name and the value through
 * CryptoUtility.EncryptAES under its default key. Because that encryption gives the same output
 * for the same text, encrypting a key again finds the same entry. Every type is stored as a
 * string: numbers via ToString, bools as the int 1 or 0, and objects via
 * DORVANEX_Welbelix_Utility.to_Base64String. Getters return the default when the stored string is
 * empty or absent.
 */
using UnityEngine;

public class PlayerPrefsExtended
{
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(CryptoUtility.EncryptAES(key));
    }
    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(CryptoUtility.EncryptAES(key));
    }
    public static void SetSerializable<T>(string key, T value)
    {
        var serializedString = DORVANEX_Welbelix_Utility.to_Base64String(value);
        // The serialized text is encrypted before saving; GetSerializable decrypts it before
        // from_Base64String.
        PlayerPrefs.SetString(CryptoUtility.EncryptAES(key), CryptoUtility.EncryptAES(serializedString));
    }
    public static T GetSerializable<T>(string key, T defaultValue = default(T))
    {
        string serializedString = PlayerPrefs.GetString(CryptoUtility.EncryptAES(key));
        if (string.IsNullOrEmpty(serializedString))
        {
            return defaultValue;
        }
        return DORVANEX_Welbelix_Utility.from_Base64String<T>(CryptoUtility.DecryptAES(serializedString));
    }
    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(CryptoUtility.EncryptAES(key), CryptoUtility.EncryptAES(value));
    }

    public static string GetString(string key, string defaultValue = null)
    {
        string result = PlayerPrefs.GetString(CryptoUtility.EncryptAES(key));
        if (string.IsNullOrEmpty(result))
        {
            return defaultValue;
        }
        return CryptoUtility.DecryptAES(result);
    }
    public static void SetBool(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }
    public static bool GetBool(string key, bool defaultValue = false)
    {
        // Any stored value other than 1 reads as false.
        return GetInt(key, defaultValue ? 1 : 0) == 1;
    }
    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(CryptoUtility.EncryptAES(key), CryptoUtility.EncryptAES(value.ToString()));
    }
    public static int GetInt(string key, int defaultValue = 0)
    {
        string result = PlayerPrefs.GetString(CryptoUtility.EncryptAES(key));
        if (string.IsNullOrEmpty(result))
        {
            return defaultValue;
        }
        // If decryption fails, DecryptAES yields null and int.Parse throws rather than returning
        // the default.
        return int.Parse(CryptoUtility.DecryptAES(result));
    }
    public static void SetFloat(string key, float value)
    {
        // Written in the current culture's number format, which GetFloat parses back the same way.
        PlayerPrefs.SetString(CryptoUtility.EncryptAES(key), CryptoUtility.EncryptAES(value.ToString()));
    }
    public static float GetFloat(string key, float defaultValue = 0)
    {
        string result = PlayerPrefs.GetString(CryptoUtility.EncryptAES(key));
        if (string.IsNullOrEmpty(result))
        {
            return defaultValue;
        }
        return float.Parse(CryptoUtility.DecryptAES(result));
    }
    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetString(CryptoUtility.EncryptAES(key), CryptoUtility.EncryptAES(value.ToString()));
    }
    public static long GetLong(string key, long defaultValue = 0)
    {
        string result = PlayerPrefs.GetString(CryptoUtility.EncryptAES(key));
        if (string.IsNullOrEmpty(result))
        {
            return defaultValue;
        }
        return long.Parse(CryptoUtility.DecryptAES(result));
    }
}
