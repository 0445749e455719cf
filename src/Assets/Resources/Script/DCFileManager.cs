using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;

public enum DCFileVersionControlType
{
	DCDefault,
	noControl,
	overwrite,
	append,
	update
}

// Files by name, each a DCFileData kept in memory and in Application.persistentDataPath/<name>.dat
public static class DCFileManager
{
	static Dictionary<string, DCFileData> files = new Dictionary<string, DCFileData>();

	public static string getFilePath(string name)
	{
		return Path.Combine(Application.persistentDataPath, name + ".dat");
	}

	public static DCFileData getFileData(string name)
	{
		DCFileData data;
		if (!files.TryGetValue(name, out data)) files[name] = data = loadFileData(name) ?? new DCFileData(name);
		return data;
	}

	public static DCFileData loadFileData(string name)
	{
		string path = getFilePath(name);
		if (!File.Exists(path)) return null;
		try
		{
			DCFileData data = readFileData(File.ReadAllBytes(path));
			files[name] = data;
			return data;
		}
		catch (Exception e)
		{
			// kept aside, so that the new data saved in its place does not overwrite it
			File.Move(path, path + ".unreadable", true);
			Debug.LogError("DCFileManager: cannot read " + path + " (kept as " + path + ".unreadable): " + e.Message);
			return null;
		}
	}

	// a file's data from the bytes of its saved file (a copy kept elsewhere: a cloud save); a type that a saved file
	// does not hold is refused before it is made
	public static DCFileData readFileData(byte[] bytes)
	{
		return (DCFileData)new BinaryFormatter { Binder = new SavedTypes() }.Deserialize(new MemoryStream(bytes));
	}

	// the types a saved file holds: the game's own, the anti-cheat values, plain values and the collections of these
	class SavedTypes : SerializationBinder
	{
		static readonly Type[] collections = { typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), typeof(List<>).Assembly.GetType("System.Collections.Generic.GenericEqualityComparer`1") };

		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !Saved(type)) throw new SerializationException("not a saved type: " + typeName);
			return type;
		}

		static bool Saved(Type type)
		{
			if (type.IsArray) return Saved(type.GetElementType());
			if (type.IsGenericType) return collections.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(Saved);
			return type.IsPrimitive || type == typeof(string) || type == typeof(Version) || type.Assembly == typeof(DCFileData).Assembly || type.Namespace == typeof(ObscuredInt).Namespace;
		}
	}

	public static void saveFileData(string name)
	{
		DCFileData data = getFileData(name);
		Directory.CreateDirectory(Application.persistentDataPath);
		using (FileStream stream = File.Create(getFilePath(name)))
		{
			new BinaryFormatter().Serialize(stream, data);
		}
	}
}
