using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene and the game's static state as it was before the first test
// (in Unity the process, and so every static, starts fresh with the game).
public abstract class EngineTest
{
	static Dictionary<FieldInfo, object> firstStatics;

	protected EngineTest()
	{
		FrameLoop.Reset();
		IEnumerable<FieldInfo> statics = typeof(GameControl).Assembly.GetTypes().Concat(typeof(FrameLoop).Assembly.GetTypes())
			.Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral && !f.IsInitOnly && !f.Name.Contains("<"));
		if (firstStatics == null) firstStatics = statics.ToDictionary(f => f, f => Snapshot(f.GetValue(null)));
		else foreach (KeyValuePair<FieldInfo, object> first in firstStatics) {
			object now = first.Key.GetValue(null);
			if (first.Value is IList && now is IList && ((IList)first.Value).Count == 0) ((IList)now).Clear();
			else if (first.Value is IDictionary && now is IDictionary && ((IDictionary)first.Value).Count == 0) ((IDictionary)now).Clear();
			else if (first.Value == null || first.Value.GetType().IsValueType || first.Value is string) first.Key.SetValue(null, first.Value);
		}
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		UnityEngine.Random.InitState(1);
	}

	static object Snapshot(object value)
	{
		return value is IList ? (object)new ArrayList((IList)value) : value is IDictionary ? new Hashtable() { } : value;
	}
}
