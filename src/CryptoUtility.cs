/*
 * Encrypts and decrypts text with AES into a URL-safe Base64 form, hashes text to SHA-256 and
 * SHA-512 hex digests, and converts between hex strings and byte arrays. EncryptAES and DecryptAES
 * are inverses for the same 16-byte key, which also serves as the IV, so a given text and key
 * always encrypt to the same string. GetByteCount and GetBytes both use IsHexDigit to skip other
 * characters, and GetBytes hands each digit pair to HexToByte.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;
using System;
using System.Linq;

public class CryptoUtility
{
    /// <summary>
    /// Used by both AES methods when no key is passed; it must stay 16 bytes because it is assigned
    /// as the IV as well as the key.
    /// </summary>
    private static byte[] EncryptionKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	/// <summary>
	/// Encrypts the ASCII bytes of original, where non-ASCII characters become '?'. Any exception,
	/// such as a null input or a key that is not 16 bytes, returns null. With the default PKCS7
	/// padding a 3-character input fills one 16-byte block, whose 24-character Base64 ends in "==",
	/// so the result is 22 characters.
	/// </summary>
	public static string EncryptAES (string original, byte[] pwdhash = null) 
	{
        if (pwdhash == null) pwdhash = EncryptionKey;
        RijndaelManaged rijndaelManaged = null;
        try {
            rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.KeySize = 128;
            rijndaelManaged.Key = pwdhash;
            rijndaelManaged.IV = pwdhash;
            rijndaelManaged.Mode = CipherMode.CBC;
            byte[] plainText = System.Text.Encoding.ASCII.GetBytes(original);
            string ret = System.Convert.ToBase64String(rijndaelManaged.CreateEncryptor ().TransformFinalBlock (plainText, 0, plainText.Length));
            // DecryptAES undoes both the character swap and the stripped padding before decoding.
            return (ret).Replace("+", "-").Replace("/", "_").Replace("=", string.Empty);
          }
        catch  {
			return null;
		}
		finally {
			 rijndaelManaged = null;
		} 
	}
    /// <summary>
    /// Returns the ASCII text, or null if the input is null, shorter than 4 characters, not valid
    /// Base64 once restored, or fails to decrypt with the key.
    /// </summary>
    public static string DecryptAES(string encrypted, byte[] pwdhash = null)
    {
        if (pwdhash == null) pwdhash = EncryptionKey;
        RijndaelManaged rijndaelManaged = null;
        try {
          if (encrypted == null || encrypted.Length < 4) {
            throw new Exception("Length of the parameter must be greater than 4");
          }
          // Appends = until the length is a multiple of 4. The condition is rechecked after each
          // append, so 10 characters become 12 and 11 become 12.
          for (int i = 0; i < encrypted.Length % 4; encrypted += "=", i++);
          rijndaelManaged = new RijndaelManaged();
          rijndaelManaged.Key = pwdhash;
          rijndaelManaged.IV = pwdhash;
          rijndaelManaged.Mode = CipherMode.CBC;
          byte[] cipherText = System.Convert.FromBase64String(encrypted.Replace("-", "+").Replace("_", "/"));
          return System.Text.Encoding.ASCII.GetString(rijndaelManaged.CreateDecryptor().TransformFinalBlock(cipherText, 0, cipherText.Length));
        }catch  {
		    return null;
	    }
	    finally {
		    rijndaelManaged = null;
	    }
    }

    /// <summary>
    /// Returns the digest of the ASCII bytes as 64 lowercase hex characters, two per byte; a null
    /// pass throws.
    /// </summary>
    public static string Sha256Hash(string pass){
      SHA256Managed crypt = new SHA256Managed();
      string hash = String.Empty;
      byte[] crypto = crypt.ComputeHash(Encoding.ASCII.GetBytes(pass),0, Encoding.ASCII.GetByteCount(pass));//performs the hash
      foreach (byte theByte in crypto) {
          hash += theByte.ToString("x2");
      }
      return hash;
    }
    /// <summary>
    /// Same steps as Sha256Hash, giving 128 lowercase hex characters.
    /// </summary>
    public static string Sha512Hash(string pass)
    {
        SHA512Managed crypt = new SHA512Managed();
        string hash = String.Empty;
        byte[] crypto = crypt.ComputeHash(Encoding.ASCII.GetBytes(pass), 0, Encoding.ASCII.GetByteCount(pass));//performs the hash
        foreach (byte theByte in crypto)
        {
            hash += theByte.ToString("x2");
        }
        return hash;
    }
    /// <summary>
    /// Predicts GetBytes' length: for "0A-1F-3" the five hex digits round down to four, giving 2.
    /// </summary>
    public static int GetByteCount(string hexString)
    {
        int numHexChars = 0;
        char c;
        // remove all none A-F, 0-9, characters
        for (int i = 0; i < hexString.Length; i++)
        {
            c = hexString[i];
            if (IsHexDigit(c))
                numHexChars++;
        }
        // if odd number of characters, discard last character
        if (numHexChars % 2 != 0)
        {
            numHexChars--;
        }
        return numHexChars / 2; // 2 characters per byte
    }
    /// <summary>
    /// Creates a byte array from the hexadecimal string. Each two characters are combined
    /// to create one byte. First two hexadecimal characters become first byte in returned array.
    /// Non-hexadecimal characters are ignored. 
    /// </summary>
    /// <param name="hexString">string to convert to byte array</param>
    /// <param name="discarded">number of characters in string ignored</param>
    /// <returns>byte array, in the same left-to-right order as the hexString</returns>
    public static byte[] GetBytes(string hexString, out int discarded)
    {
        discarded = 0;
        string newString = "";
        char c;
        // remove all none A-F, 0-9, characters
        for (int i = 0; i < hexString.Length; i++)
        {
            c = hexString[i];
            if (IsHexDigit(c))
                newString += c;
            else
                discarded++;
        }
        // if odd number of characters, discard last character
        if (newString.Length % 2 != 0)
        {
            // The odd trailing digit is counted as discarded: for "0A-1F-3" the two dashes and the
            // final 3 give discarded = 3 and the bytes {0x0A, 0x1F}.
            discarded++;
            newString = newString.Substring(0, newString.Length - 1);
        }

        int byteLength = newString.Length / 2;
        byte[] bytes = new byte[byteLength];
        string hex;
        int j = 0;
        for (int i = 0; i < bytes.Length; i++)
        {
            hex = new String(new Char[] { newString[j], newString[j + 1] });
            bytes[i] = HexToByte(hex);
            j = j + 2;
        }
        return bytes;
    }
    /// <summary>
    /// Uppercase counterpart of GetBytes: {0x0A, 0x1F} gives "0A1F" and an empty array gives an
    /// empty string.
    /// </summary>
    public static string ToString(byte[] bytes)
    {
        string hexString = string.Empty;
        for (int i = 0; i < bytes.Length; i++)
        {
            hexString += bytes[i].ToString("X2");
        }
        return hexString;
    }

    /// <summary>
    /// An empty string has no non-hex character, so it returns true.
    /// </summary>
    public static bool InHexFormat(string hexString)
    {
        bool hexFormat = true;
        foreach (char digit in hexString)
        {
            if (!IsHexDigit(digit))
            {
                hexFormat = false;
                break;
            }
        }
        return hexFormat;
    }
    /// <summary>
    /// After upper-casing, accepts the six codes from 'A' and the ten from '0', so a-f, A-F and 0-9
    /// pass.
    /// </summary>
    public static bool IsHexDigit(Char c)
    {
        Int32 numChar;
        Int32 numA = Convert.ToInt32('A');
        Int32 num0 = Convert.ToInt32('0');
        c = Char.ToUpper(c);
        numChar = Convert.ToInt32(c);
        if (numChar >= numA && numChar < (numA + 6))
            return true;
        if (numChar >= num0 && numChar < (num0 + 10))
            return true;
        return false;
    }
    /// <summary>
    /// GetBytes always passes exactly two digits; byte.Parse throws on any non-hex character.
    /// </summary>
    private static byte HexToByte(string hex)
    {
        if (hex.Length > 2 || hex.Length <= 0)
            throw new ArgumentException("hex must be 1 or 2 characters in length");
        byte newByte = byte.Parse(hex, NumberStyles.HexNumber);
        return newByte;
    }
}
