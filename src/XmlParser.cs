using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

/// <summary>
/// Reads a table from an XML TextAsset under Resources: every element under the root is one row (one new T),
/// and each child element of a row sets T's public field of the same name.
/// </summary>
public class XmlParser
{
	/// <summary>
	/// The two flags are kept for the callers; the tables are plain XML, read the same way either way.
	/// </summary>
	public static List<T> Read<T>(string path, bool a = true, bool b = true)
	{
		List<T> list = new List<T>();
		TextAsset ta = Resources.Load<TextAsset>(path);
		if (ta == null)
		{
			Debug.LogError("XmlParser: no table at " + path);
			return list;
		}

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(ta.text);

		Type type = typeof(T);
		foreach (XmlNode row in doc.DocumentElement.ChildNodes)
		{
			if (row.NodeType != XmlNodeType.Element)
				continue;
			object item = Activator.CreateInstance(type, true);
			foreach (XmlNode cell in row.ChildNodes)
			{
				if (cell.NodeType == XmlNodeType.Element)
					SetMember(item, type, cell.Name, cell.InnerText);
			}
			list.Add((T)item);
		}
		return list;
	}

	static void SetMember(object item, Type type, string name, string text)
	{
		FieldInfo fi = type.GetField(name, BindingFlags.Instance | BindingFlags.Public);
		object v;
		if (fi != null && TryConvert(text, fi.FieldType, out v))
			fi.SetValue(item, v);
	}

	static bool TryConvert(string text, Type t, out object value)
	{
		value = null;
		if (t == typeof(string))
		{
			value = text;
			return true;
		}
		text = text.Trim();
		if (text.Length == 0)
			return false;
		try
		{
			if (t == typeof(bool))
				value = text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
			else
				value = Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
			return true;
		}
		catch (Exception e)
		{
			Debug.LogError("XmlParser: cannot read '" + text + "' as " + t.Name + ": " + e.Message);
			return false;
		}
	}
}
