/*
 * Serializes objects to XML text with XmlSerializer and stores them in Unity's PlayerPrefs under a
 * string key, then reads them back. The Raw variants skip PlayerPrefs and work on the XML string
 * directly.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public static class Prefs
{
	public static void Save<T>(this T instance, string name)
	{
		StringWriter rawString = new StringWriter();
		XmlSerializer xmlSerializer = new XmlSerializer(instance.GetType());
		xmlSerializer.Serialize(rawString, instance);
		PlayerPrefs.SetString(name, rawString.ToString());
	}

	public static string SaveRaw<T>(this T instance)
	{
		StringWriter rawString = new StringWriter();
		XmlSerializer xmlSerializer = new XmlSerializer(instance.GetType());
		xmlSerializer.Serialize(rawString, instance);
		return rawString.ToString();
	}

	public static T Load<T>(this string name, T instance = default(T))
	{
		return LoadRaw(PlayerPrefs.GetString(name), instance);
	}

	public static T LoadRaw<T>(this string data, T instance = default(T))
	{
		// A missing key reads back as an empty string, so the caller's fallback is returned
		// instead of failing on deserialization.
		if (string.IsNullOrEmpty(data))
		{
			return instance;
		}

		XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
		return (T)xmlSerializer.Deserialize(new StringReader(data));
	}

	public static void Delete(string name)
	{
		PlayerPrefs.DeleteKey(name);
	}

	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}
}
