// Stand-in for the Android permission plugin (PermissionPlugin): answers like a device that grants what is
// asked; the answers come back on a later frame as messages to the object given to InitActivity.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PermissionPlugin
{
	public enum AndroidPermission { WRITE_EXTERNAL_STORAGE }

	static string receiver;
	static readonly HashSet<AndroidPermission> granted = new HashSet<AndroidPermission>();

	public static void InitActivity(string gameObjectName) { receiver = gameObjectName; }
	public static void TestMethod(string msg) { Answer("TestM", msg); }

	public static void CheckPermissions(AndroidPermission[] permissions)
	{
		Answer("CheckSelfPermissionsResult", permissions.All(granted.Contains) ? "PERMISSION_GRANTED" : "PERMISSION_DENIED");
	}

	public static void RequestPermissions(AndroidPermission[] permissions)
	{
		granted.UnionWith(permissions);
		Answer("RequestPermissionsResult", "PERMISSION_GRANTED");
	}

	static void Answer(string method, string msg)
	{
		string name = receiver;
		ServiceAnswers.Later(() =>
		{
			GameObject go = GameObject.Find(name);
			if (go != null) go.SendMessage(method, msg);
		});
	}
}
