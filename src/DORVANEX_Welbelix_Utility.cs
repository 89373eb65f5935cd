using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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

	// "RRGGBB" or "RRGGBBAA", with or without a leading '#'
	public static Color HexToColor(string hex)
	{
		hex = hex.TrimStart('#');
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	#region Base64 serialization
	// Fields (private ones included) are written by their declared type: primitives, strings,
	// enums, arrays, List<T>, Dictionary<K,V> and nested [Serializable] classes.

	public static string to_Base64String<T>(T o)
	{
		using (MemoryStream ms = new MemoryStream())
		using (BinaryWriter w = new BinaryWriter(ms))
		{
			w.Write(typeof(T).FullName);
			write(w, typeof(T), o);
			w.Flush();
			return Convert.ToBase64String(ms.ToArray());
		}
	}

	/// <summary>
	/// Throws SerializationException when the string is broken or holds another type.
	/// </summary>
	public static T from_Base64String<T>(string s)
	{
		try
		{
			using (BinaryReader r = new BinaryReader(new MemoryStream(Convert.FromBase64String(s))))
			{
				if (r.ReadString() != typeof(T).FullName)
					throw new SerializationException("type mismatch");
				T ret = (T)read(r, typeof(T));
				if (r.BaseStream.Position != r.BaseStream.Length)
					throw new SerializationException("trailing data");
				return ret;
			}
		}
		catch (SerializationException)
		{
			throw;
		}
		catch (Exception e)
		{
			throw new SerializationException("broken data : " + e.Message, e);
		}
	}

	private static List<FieldInfo> fields(Type t)
	{
		if (!t.IsDefined(typeof(SerializableAttribute), false))
			throw new SerializationException("not serializable : " + t.FullName);
		List<FieldInfo> list = new List<FieldInfo>();
		for (; t != null && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsDefined(typeof(NonSerializedAttribute), false))
					list.Add(f);
		return list;
	}

	private static void write(BinaryWriter w, Type t, object o)
	{
		if (t.IsEnum) { w.Write(Convert.ToInt64(o)); return; }
		if (t.IsPrimitive) { w.Write(Convert.ToString(o, CultureInfo.InvariantCulture)); return; }
		if (!t.IsValueType)
		{
			w.Write(o != null);
			if (o == null) return;
		}
		if (t == typeof(string)) { w.Write((string)o); return; }
		if (t.IsArray || o is IList || o is IDictionary)
		{
			ICollection c = (ICollection)o;
			w.Write(c.Count);
			if (o is IDictionary)
			{
				Type[] kv = t.GetGenericArguments();
				foreach (DictionaryEntry e in (IDictionary)o) { write(w, kv[0], e.Key); write(w, kv[1], e.Value); }
			}
			else
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				foreach (object e in c) write(w, et, e);
			}
			return;
		}
		foreach (FieldInfo f in fields(t))
			write(w, f.FieldType, f.GetValue(o));
	}

	private static object read(BinaryReader r, Type t)
	{
		if (t.IsEnum) return Enum.ToObject(t, r.ReadInt64());
		if (t.IsPrimitive) return Convert.ChangeType(r.ReadString(), t, CultureInfo.InvariantCulture);
		if (!t.IsValueType && !r.ReadBoolean()) return null;
		if (t == typeof(string)) return r.ReadString();
		if (t.IsArray || typeof(IList).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t))
		{
			int n = r.ReadInt32();
			if (n < 0 || n > r.BaseStream.Length - r.BaseStream.Position)
				throw new SerializationException("bad count");
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), n);
				for (int i = 0; i < n; i++) a.SetValue(read(r, t.GetElementType()), i);
				return a;
			}
			object c = Activator.CreateInstance(t);
			Type[] ga = t.GetGenericArguments();
			for (int i = 0; i < n; i++)
			{
				if (c is IDictionary) ((IDictionary)c).Add(read(r, ga[0]), read(r, ga[1]));
				else ((IList)c).Add(read(r, ga[0]));
			}
			return c;
		}
		// as BinaryFormatter does, no constructor runs
		object ret = RuntimeHelpers.GetUninitializedObject(t);
		foreach (FieldInfo f in fields(t))
			f.SetValue(ret, read(r, f.FieldType));
		return ret;
	}
	#endregion
}
