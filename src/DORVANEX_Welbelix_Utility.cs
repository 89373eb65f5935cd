using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Small helpers: object paths, colour hex strings and Base64 storage of [Serializable] objects.
/// </summary>
public static class DORVANEX_Welbelix_Utility
{
	/// <summary>
	/// "/A/B/C" from the scene root, or from below root when given (e.g. "/B/C" under root A).
	/// </summary>
	public static string getGameObjectPath(this GameObject o, GameObject root = null)
	{
		string path = string.Empty;
		for (Transform t = o.transform; t != null && (root == null || t != root.transform); t = t.parent)
			path = "/" + t.name + path;
		return path;
	}

	// Color32 as "RRGGBB"
	public static string ColorToHex(Color32 color)
	{
		return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
	}

	// "RRGGBB", as ColorToHex writes and the maps give
	public static Color HexToColor(string hex)
	{
		Func<int, float> c = i => byte.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f;
		return new Color(c(0), c(2), c(4), 1f);
	}

	/// <summary>
	/// A [Serializable] object as Base64 of its DataContractSerializer XML: all its fields, private
	/// ones included, except [NonSerialized] ones.
	/// </summary>
	public static string to_Base64String<T>(T o)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			new DataContractSerializer(typeof(T)).WriteObject(ms, o);
			return Convert.ToBase64String(ms.ToArray());
		}
	}

	/// <summary>
	/// Reads back what to_Base64String wrote; no constructor runs. Throws SerializationException
	/// when the string is broken (not Base64, not XML, cut short, null as a failed decryption gives)
	/// or holds another type.
	/// </summary>
	public static T from_Base64String<T>(string s)
	{
		try
		{
			using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(s)))
				return (T)new DataContractSerializer(typeof(T)).ReadObject(ms);
		}
		catch (Exception e) when (!(e is SerializationException))   // FormatException, XmlException, ArgumentNullException
		{
			throw new SerializationException("broken data : " + e.Message, e);
		}
	}
}
