using UnityEngine;

public static class DCExtensions
{
	public static Vector3 Spread(this Vector3 v, float x, float y, float z)
	{
		return v + new Vector3(Random.Range(-x, x), Random.Range(-y, y), Random.Range(-z, z));
	}

	public static bool IsNullOrEmpty(this ItemData item)
	{
		return ItemData.IsNullOrEmpty(item);
	}
}

// imported by a few files (CurrentTowerName, Spc*Slot, MobOriginalData) that call nothing of theirs any more
namespace BasicExtension
{
	public static class BasicExtensionMethods
	{
	}
}

namespace ExtensionMethods
{
	public static class ExtensionMethod
	{
	}
}
