using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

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
			Debug.LogError("DCFileManager: cannot read " + path + ": " + e.Message);
			return null;
		}
	}

	// a file's data from the bytes of its saved file (a copy kept elsewhere: a cloud save)
	public static DCFileData readFileData(byte[] bytes)
	{
		return (DCFileData)new BinaryFormatter().Deserialize(new MemoryStream(bytes));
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
