/*
 * Provides static helpers used across the game: random points inside a collider, a sprite or the
 * camera's visible rectangle or on that rectangle's edge; string parsing for numbered names,
 * random-choice markup and integer range lists; number, ordinal, cost and time formatting; and
 * sound and effect spawning. The sound helpers share one piece of state, sceneStartTime. The
 * helpers that create or spawn an audio object by name ignore requests made within half a second
 * of it, and every soundPop method returns early when the effect volume setting is zero. Audio
 * clips and settings are looked up in AudioProvider by name, and the pooled variant creates its
 * "audio" pool on first use. Markup is resolved in two layers: parseMarkupStringToCodeString hands
 * each bracketed block to selectFromRandomBlock.
 */
using System;
using Fabric;
using System.Linq;
using UnityEngine;
using PathologicalGames;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using System.IO;


public static class DCUtility 
{
	/// <summary>
	/// Picks a uniform point inside a 3D box collider in world space. The center and size are
	/// scaled component-wise by lossyScale, and the random offset is rotated by the transform. For
	/// example, center (0,1,0), scale (2,2,2) and position (5,0,0) give a center of (5,2,0), and a
	/// unit size gives offsets in [-1,1] on each axis.
	/// </summary>
	public static Vector3 getRandomPosFromCollider(BoxCollider collider)
	{
		// calculate the real cente position
		Vector3 centerPos = new Vector3(collider.center.x * collider.transform.lossyScale.x,
		                                collider.center.y * collider.transform.lossyScale.y,
		                                collider.center.z * collider.transform.lossyScale.z)
			+ collider.transform.position;
		// calculate the size
		Vector3 size = new Vector3 (collider.size.x * collider.transform.lossyScale.x,
		                            collider.size.y * collider.transform.lossyScale.y,
		                            collider.size.z * collider.transform.lossyScale.z);
		// make a random offset pos
		Vector3 randomPos = new Vector3 (UnityEngine.Random.Range(size.x/-2f, size.x/2f),
		                                 UnityEngine.Random.Range(size.y/-2f, size.y/2f),
		                                 UnityEngine.Random.Range(size.z/-2f, size.z/2f));
		// rotate the vector
		randomPos = collider.transform.rotation*randomPos;


		// return result
		return centerPos + randomPos;
	}
	
	/// <summary>
	/// This is the 2D version: it uses the same scaling of center and size but applies no rotation,
	/// and it always returns z = 0.
	/// </summary>
	public static Vector3 getRandomPosFromCollider(BoxCollider2D collider)
	{
		Vector2 pos = new Vector2(collider.center.x * collider.transform.lossyScale.x,
		                          collider.center.y * collider.transform.lossyScale.y)
			+ new Vector2(collider.transform.position.x, collider.transform.position.y);

		Vector2 size = new Vector2 (collider.size.x * collider.transform.lossyScale.x,
		                            collider.size.y * collider.transform.lossyScale.y);
		
		Vector2 randomPos = new Vector2 (UnityEngine.Random.Range(size.x/-2f, size.x/2f),
		                                 UnityEngine.Random.Range(size.y/-2f, size.y/2f));

		Vector2 result = pos + randomPos;
		return new Vector3(result.x, result.y, 0f);
	}
	
	public static Vector3 getRandomPosFromSprite(SpriteRenderer sprite)
	{
		// Sprite bounds are already a world-space axis-aligned box, so no scaling or rotation is
		// applied here.
		Vector2 pos = new Vector2(sprite.bounds.center.x, sprite.bounds.center.y);
		Vector2 size = new Vector2(sprite.bounds.size.x, sprite.bounds.size.y);
		Vector2 randomPos = new Vector2 (UnityEngine.Random.Range(size.x/-2f, size.x/2f),
		                                 UnityEngine.Random.Range(size.y/-2f, size.y/2f));
		Vector2 result = pos+randomPos;
		return new Vector3(result.x, result.y, 0f);
	}

	/// <summary>
	/// Returns the camera's visible rectangle as (minX, minY, maxX, maxY), measured at the
	/// straight-line distance from Camera.main to t. That distance is used as the viewport depth,
	/// and the z value is dropped by the Vector2 conversion.
	/// </summary>
	public static Vector4 getBoundary(Transform t)
	{
		float dist = Vector3.Distance(t.position, Camera.main.transform.position);
		
		Vector2 min = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, dist));
		Vector2 max = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, dist));
		
		return new Vector4(min.x, min.y, max.x, max.y);
	}

	/// <summary>
	/// Same as the Transform overload, but measured at a raw position.
	/// </summary>
	public static Vector4 getBoundary(Vector3 pos)
	{
		float dist = Vector3.Distance(pos, Camera.main.transform.position);
		
		Vector2 min = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, dist));
		Vector2 max = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, dist));
		
		return new Vector4(min.x, min.y, max.x, max.y);
	}

	/// <summary>
	/// Returns a uniform point anywhere inside the visible rectangle around t, with z flattened to
	/// 0.
	/// </summary>
	public static Vector3 getRandomPosInArea(Transform t)
	{
		Vector4 boundary = getBoundary(t);

		float posX = UnityEngine.Random.Range(boundary.x, boundary.z);
		float posY = UnityEngine.Random.Range(boundary.y, boundary.w);

		return new Vector3(posX, posY, 0f);
	}
	
	public static Vector3 getRandomPosInArea(Vector3 pos)
	{
		Vector4 boundary = getBoundary(pos);
		
		float posX = UnityEngine.Random.Range(boundary.x, boundary.z);
		float posY = UnityEngine.Random.Range(boundary.y, boundary.w);
		
		return new Vector3(posX, posY, 0f);
	}

	/// <summary>
	/// Picks a uniform point on the rectangle's perimeter by walking a length of 2W+2H. The walk
	/// covers the top edge left to right, then the right edge bottom to top, then the bottom edge
	/// left to right, then the left edge bottom to top. With W=10 and H=6 the total is 32. A roll
	/// of 13 lands on the right edge at minY+3, and a roll of 20 lands on the bottom edge at
	/// minX+4.
	/// </summary>
	public static Vector3 getRandomPosInBoundary(Transform t)
	{
		Vector4 boundary = getBoundary(t);
		
		float width = boundary.z - boundary.x;
		float height = boundary.w - boundary.y;
		
		float randValue = UnityEngine.Random.Range(0f, width*2f+height*2f);

		// get random value from 2xW + 2xH
		if (randValue < width)
		{
			return new Vector3(randValue+boundary.x, boundary.w, 0f);
		}
		else if (randValue < width+height)
		{
			return new Vector3(boundary.z, randValue-width+boundary.y, 0f);
		}
		else if (randValue < width*2f+height)
		{
			return new Vector3(randValue-width-height+boundary.x, boundary.y, 0f);
		}
		else
		{
			return new Vector3(boundary.x, randValue-width*2f-height+boundary.y, 0f);
		}

	}
	
	/// <summary>
	/// Same perimeter walk as the Transform overload, with the rectangle measured at a raw
	/// position.
	/// </summary>
	public static Vector3 getRandomPosInBoundary(Vector3 pos)
	{
		Vector4 boundary = getBoundary(pos);
		
		float width = boundary.z - boundary.x;
		float height = boundary.w - boundary.y;
		
		float randValue = UnityEngine.Random.Range(0f, width*2f+height*2f);
		
		// get random value from 2xW + 2xH
		if (randValue < width)
		{
			return new Vector3(randValue+boundary.x, boundary.w, 0f);
		}
		else if (randValue < width+height)
		{
			return new Vector3(boundary.z, randValue-width+boundary.y, 0f);
		}
		else if (randValue < width*2f+height)
		{
			return new Vector3(randValue-width-height+boundary.x, boundary.y, 0f);
		}
		else
		{
			return new Vector3(boundary.x, randValue-width*2f-height+boundary.y, 0f);
		}
		
	}


	/// <summary>
	/// Clones an object by binary-serializing it into memory and reading it back. The whole object
	/// graph must be marked serializable, or Serialize throws. Resetting Position to 0 before
	/// reading is required, because the stream is at its end after writing.
	/// </summary>
	public static T DeepCopy<T>(this T original) where T:class {
		using (var stream = new MemoryStream())
		{
			var formatter = new BinaryFormatter();
			formatter.Serialize(stream, original);
			stream.Position = 0;
			return (T) formatter.Deserialize(stream);
		}
	}
	
	/// <summary>
	/// Strips only the trailing run of digits, so "enemy12" becomes "enemy" and "a1b2" becomes
	/// "a1b".
	/// </summary>
	public static string getPreFixOfNumberdString(string str)
	{
		return Regex.Replace(str,@"\d+$","");
	}

	/// <summary>
	/// exceptString is a regular expression, not a literal. Its matches anywhere in str are removed
	/// before the trailing digits are stripped.
	/// </summary>
	public static string getPreFixOfNumberdString(string str, string exceptString)
	{
		str = Regex.Replace(str, exceptString, string.Empty);
		return Regex.Replace(str,@"\d+$","");	
	}
	
	/// <summary>
	/// Returns the trailing number, or -1 if none can be parsed. "enemy12" gives a prefix of
	/// "enemy", the remainder "12", and the result 12. An all-digit string has an empty prefix and
	/// is parsed whole. "abc" leaves an empty remainder, so Parse throws and the method returns -1.
	/// Replace removes every occurrence of the prefix, not just the leading one.
	/// </summary>
	public static int getPostFixOfNumberedString(string str)
	{
		string preStr = getPreFixOfNumberdString(str);
		string result = preStr.Length > 0 ? str.Replace(preStr, string.Empty) : str;
		try
		{
			return Int32.Parse(result);
		}catch
		{
			return -1;
		}
	}

	public static int getPostFixOfNumberedString(string str, string exceptString)
	{
		// The prefix is computed from the string with exceptString matches removed, so str is
		// given the same removal before the prefix is cut off.
		string preStr = getPreFixOfNumberdString(str, exceptString);
		str = Regex.Replace(str, exceptString, string.Empty);
		string result = preStr.Length > 0 ? str.Replace(preStr, string.Empty) : str;
		try
		{
			return Int32.Parse(result);
		}catch
		{
			return -1;
		}
	}
	
	public static void InitIntArray(int[] arr, int initValue)
	{
		for (int i = 0; i < arr.Length; i++)
		{
			arr[i] = initValue;
		}
	}
	
	/// <summary>
	/// Finds a public method by name on the component's runtime type and binds it to that instance.
	/// It returns null when no such method exists. CreateDelegate throws if the method's signature
	/// does not fit DCHandler.Handler, and GetMethod throws if the name is overloaded.
	/// </summary>
	public static DCHandler.Handler getDelegateVoid(MonoBehaviour obj, string mName)
	{
		MethodInfo method = obj.GetType().GetMethod(mName);
		if (method == null)
			return null;
		return (DCHandler.Handler)Delegate.CreateDelegate(typeof(DCHandler.Handler), obj, method);
	}
	
	/// <summary>
	/// Affects only direct children; obj itself and deeper descendants keep their own active flags.
	/// </summary>
	public static void setActiveChild (GameObject obj, bool active)
	{
		Transform t = obj.transform;
		
		foreach(Transform c in t)
		{
			c.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Reversible transform paired with decryptFloat: (k+17)*25. For example, 3 becomes 500, and
	/// 500/25-17 gives 3 back, apart from float rounding.
	/// </summary>
	public static float encryptFloat(float k)
	{
		return (k+17f)*25f;
	}
	
	public static float decryptFloat(float k)
	{
		return k/25f-17f;
	}
	
	/// <summary>
	/// Paired with decryptInt. For example, 5 becomes 22, and 22 XOR 123 gives 109. Then 109 XOR
	/// 123 gives 22, and 22-17 gives 5 back. The +17 can overflow near int.MaxValue.
	/// </summary>
	public static int encryptInt(int k)
	{
		return ((k+17)^123);
	}
	
	public static int decryptInt(int k)
	{
		return (k^123)-17;
	}
	
	/// <summary>
	/// Double-precision counterpart of encryptFloat, using the same (k+17)*25 mapping.
	/// </summary>
	public static double encryptDouble(double k)
	{
		return (k+17)*25;
	}
	
	public static double decryptDouble(double k)
	{
		return k/25-17;
	}
	
	/// <summary>
	/// Timestamp that the spawn-by-name sound helpers compare against Time.time. Nothing in this
	/// class updates it, so the half-second window counts from whatever value is written to it.
	/// </summary>
	public static float sceneStartTime = 0;
	/// <summary>
	/// Plays a one-shot sound on a new standalone object that survives scene loads. The caller's
	/// volume scales the clip's data volume, and pitch always comes from the data. minDistance is
	/// half the range, so a range of 20 gives 10 to 20.
	/// </summary>
	public static void soundPopVolume(string name, float volume, Vector3 pos, bool isLoop = false)
	{
		if (Time.time - sceneStartTime < 0.5f)
		{
			return;
		}
		
		if (SettingData.Instance.effectVolume == 0)
		{
			return;
		}
		
		DCAudioData d = AudioProvider.Instance.GetAudioData(name);
		if (d == null)
		{
			return;
		}
		
		GameObject audObj = new GameObject("audio-"+name);
		audObj.transform.position = pos;
		UnityEngine.Object.DontDestroyOnLoad(audObj);
		
		AudioSource source = audObj.AddComponent<AudioSource>();
		DCAudioControl control = audObj.AddComponent<DCAudioControl>();
		
		source.clip = d.clip;
		source.loop = isLoop;
		source.volume = d.volume*volume;
		source.maxDistance = d.range;
		source.minDistance = d.range/2f;
		source.spread = d.spread;
		source.pitch = d.pitch;
		
		// All source and control fields are set before init and Startup run, so the control starts
		// from the final configuration.
		control.endWithSoundOver = true;
		control.init();
		control.Startup();
	}

	public static void soundPopAtOriginPoolSpawn(string name, bool isLoop = false)
	{
		soundPopPoolSpawn(name, Vector3.zero, 0f, isLoop);
	}
	
	public static void soundPopAtOriginPoolSpawn(string name, float pitch, bool isLoop = false)
	{
		soundPopPoolSpawn(name, Vector3.zero, pitch, isLoop);
	}

	/// <summary>
	/// Plays a sound on a pooled object from the "audio" pool. A pitch of 0 means the pitch from
	/// the audio data is used. The volume comes only from the audio data.
	/// </summary>
	public static void soundPopPoolSpawn(string name, Vector3 pos, float pitch, bool isLoop = false)
	{
		if (Time.time - sceneStartTime < 0.5f)
		{
			return;
		}

		if (SettingData.Instance == null || SettingData.Instance.effectVolume == 0f)
		{
			return;
		}
		
		DCAudioData d = AudioProvider.Instance.GetAudioData(name);
		if (d == null)
		{
			return;
		}

		DCAudioControlPoolSpawner control;
		// The first call creates the pool and spawns from the prefab loaded from Resources. Later
		// calls spawn by prefab name, which relies on that first spawn having registered it in the
		// pool.
		if (!PathologicalGames.PoolManager.Pools.ContainsKey("audio"))
		{
			PoolManager.Pools.Create("audio");
			control = PoolManager.Pools["audio"].Spawn(Resources.Load<GameObject>("audioPrefab"), pos, Quaternion.identity, null).GetComponent<DCAudioControlPoolSpawner>();
		}
		else
		{
			control = PoolManager.Pools["audio"].Spawn("audioPrefab", pos, Quaternion.identity, null).GetComponent<DCAudioControlPoolSpawner>();
		}

		AudioSource source = control.gameObject.GetComponent<AudioSource>();
		
		source.clip = d.clip;
		source.loop = isLoop;
		source.volume = d.volume;
		source.maxDistance = d.range;
		source.minDistance = d.range/2f;
		source.spread = d.spread;
		if (pitch == 0f)
		{
			source.pitch = d.pitch;
		}
		else
		{
			source.pitch = pitch;
		}
		
		control.endWithSoundOver = true;
		control.init();
		control.Startup();
	}


	/// <summary>
	/// Despite the name, this overload also routes to the pooled spawner at the world origin.
	/// </summary>
	public static void soundPopAtOrigin(string name, bool isLoop = false)
	{
		soundPopPoolSpawn(name, Vector3.zero, 0f, isLoop);
	}
	
	public static void soundPopAtOrigin(string name, float pitch, bool isLoop = false)
	{
		soundPopPoolSpawn(name, Vector3.zero, pitch, isLoop);
	}
	
	public static void soundPop(string name, Vector3 pos, bool isLoop = false)
	{
		soundPop(name, pos, 0f, isLoop);
	}

	/// <summary>
	/// Non-pooled counterpart of soundPopPoolSpawn. It creates a fresh object per call, which
	/// survives scene loads, and uses the same rule that a pitch of 0 means the data's pitch.
	/// </summary>
	public static void soundPop(string name, Vector3 pos, float pitch, bool isLoop = false)
	{
		if (Time.time - sceneStartTime < 0.5f)
		{
			return;
		}

		if (SettingData.Instance.effectVolume == 0)
		{
			return;
		}

		DCAudioData d = AudioProvider.Instance.GetAudioData(name);
		if (d == null)
		{
			return;
		}

		GameObject audObj = new GameObject("audio-"+name);
		audObj.transform.position = pos;
		
		AudioSource source = audObj.AddComponent<AudioSource>();
		DCAudioControl control = audObj.AddComponent<DCAudioControl>();
		
		UnityEngine.Object.DontDestroyOnLoad(audObj);

		source.clip = d.clip;
		source.loop = isLoop;
		source.volume = d.volume;
		source.maxDistance = d.range;
		source.minDistance = d.range/2f;
		source.spread = d.spread;
		if (pitch == 0f)
		{
			source.pitch = d.pitch;
		}
		else
		{
			source.pitch = pitch;
		}
		
		control.endWithSoundOver = true;
		control.init();
		control.Startup();
	}

	/// <summary>
	/// Stops the object's AudioSource, if it has one, but leaves the component and object in place.
	/// </summary>
	public static void removeSound(GameObject obj)
	{
		if (obj.audio != null)
		{
			obj.audio.Stop();
		}
	}

	public static void soundPop(GameObject obj, string name, bool isLoop = false)
	{
		soundPop(obj, name, false, isLoop);
	}
	
	/// <summary>
	/// Plays a named sound on the object's own AudioSource, adding one if it is missing.
	/// playOnAwake and loop are set before the provider plays it.
	/// </summary>
	public static void soundPop(GameObject obj, string name, bool playMode, bool loopMode)
	{
		if (SettingData.Instance == null)
		{
			return;
		}

		if (SettingData.Instance.effectVolume == 0)
		{
			return;
		}

		if (obj.audio == null)
		{
			obj.AddComponent<AudioSource>();
		}

		obj.audio.playOnAwake = playMode;
		obj.audio.loop = loopMode;
		AudioProvider.Instance.PlayAudioSource(obj.audio, name);
	}

	public static void soundPop(GameObject obj, DCObjectType oType)
	{
		soundPop(obj, oType, false, false);
	}

	/// <summary>
	/// Same flow as the name overload, but the clip is chosen by object type. This overload does
	/// not check for a missing SettingData instance.
	/// </summary>
	public static void soundPop(GameObject obj, DCObjectType oType, bool playMode, bool loopMode)
	{
		if (SettingData.Instance.effectVolume == 0)
		{
			return;
		}

		if (obj.audio == null)
		{
			obj.AddComponent<AudioSource>();
		}

		obj.audio.playOnAwake = playMode;
		obj.audio.loop = loopMode;
		AudioProvider.Instance.PlayAudioSource(obj.audio, oType);
	}

	/// <summary>
	/// Takes an effect object from GameObjectProvider and positions it before StartupObject runs.
	/// It returns null when the provider has nothing for oType.
	/// </summary>
	public static GameObject effectPop(string oType, Vector3 pos)
	{
		GameObject obj = GameObjectProvider.Instance.GetObject(oType);
		
		if (obj == null)
		{
			return null;
		}
		
		obj.transform.position = pos;
		GameObjectProvider.Instance.StartupObject(obj, null);
		
		return obj;
	}

	public static GameObject effectPop(string oType, Vector3 pos, string audioName)
	{
		GameObject obj = effectPop(oType, pos);
		
		if (obj == null)
		{
			return null;
		}
		
		if (obj.audio == null)
		{
			obj.AddComponent<AudioSource>();
			obj.audio.playOnAwake = false;
		}
		
		// The audio name "=" means the effect's own type string is used as the audio key.
		if (audioName == "=")
		{
			AudioProvider.Instance.PlayAudioSource(obj.audio, oType);
		}
		else
		{
			AudioProvider.Instance.PlayAudioSource(obj.audio, audioName);
		}
		
		return obj;
	}
	
	/// <summary>
	/// Instantiates the prefab and applies pos and rot as local values after parenting, so with no
	/// parent they are world values. Scale is always reset to one, and the default arguments are
	/// zero vectors.
	/// </summary>
	public static GameObject effectPop(GameObject prefabObj, Transform parentObj, Vector3 pos = new Vector3(), Vector3 rot = new Vector3())
	{
		GameObject obj = UnityEngine.Object.Instantiate(prefabObj);

		if (parentObj != null)
		{
			obj.transform.parent = parentObj;
		}

		obj.transform.localPosition = pos;
		obj.transform.localEulerAngles = rot;
		obj.transform.localScale = Vector3.one;
		
		return obj;
	}
	
	/// <summary>
	/// Moves source onto target's x and y while keeping source's own z.
	/// </summary>
	public static void posMatchXY(Transform source, Transform target)
	{
		source.position = new Vector3(target.position.x, target.position.y, source.position.z);
	}
	
	/// <summary>
	/// Picks one entry from a list such as "[a, (x:1), b]". Each parenthesized group is saved and
	/// replaced by "-", and the rest is split on brackets, commas and spaces, giving a, -, b, each
	/// with a one-in-three chance. If "-" is drawn, a random saved group is returned with its
	/// parentheses, not necessarily the group at that spot. An empty list returns an empty string.
	/// </summary>
	public static string selectFromRandomBlock(string source)
	{
		List<string> specifiedBlock = new List<string>();
		
		Regex regRandom = new Regex(@"\([0-9A-Za-z:, ]*\)");
		for(Match m = regRandom.Match(source);m.Success;m = m.NextMatch())
		{
			specifiedBlock.Add(m.Value);
		}
		
		string strTemp = regRandom.Replace(source, "-");
		string[] selectList = strTemp.Split(new char[]{'[', ',', ']', ' '}, StringSplitOptions.RemoveEmptyEntries);
		if (selectList.Length == 0)
		{
			return string.Empty;
		}
		
		string result = selectList[UnityEngine.Random.Range(0, selectList.Length)];
		
		if (result != "-")
		{
			return result;
		}
		else
		{
			return specifiedBlock[UnityEngine.Random.Range(0, specifiedBlock.Count)];
		}
	}
	
	/// <summary>
	/// Resolves bracketed choice blocks one at a time, replacing only the first match on each pass.
	/// The pattern excludes '[', so in "[a,[b,c]]" the inner block is resolved first, and the outer
	/// block becomes matchable on the next pass. A replacement never contains brackets, so the loop
	/// ends.
	/// </summary>
	public static string parseMarkupStringToCodeString(string source)
	{
		Regex regRandom = new Regex(@"\[[a-zA-Z0-9,\(\): ]+\]");
		
		while(regRandom.IsMatch(source))
		{
			Match m = regRandom.Match(source);
			string specifiedBlock = selectFromRandomBlock(m.Value);
			source = regRandom.Replace(source, specifiedBlock, 1);
		}
		return source;
	}

	/// <summary>
	/// Removes each token of code as a whole word. The surrounding spaces and commas stay in the
	/// result.
	/// </summary>
	public static string removeCodeFromString(string source, string code)
	{
		string[] codelist = parseCodeStringToCodeList(code);
		
		for(int i=0; i < codelist.Length; i++)
		{
			Regex regRandom = new Regex(@"\b" + Regex.Escape(codelist[i]) + @"\b");
			source = regRandom.Replace(source, string.Empty);
		}
		
		return source;
	}
	
	/// <summary>
	/// Tokenizes on commas, spaces and parentheses, dropping empty pieces, so "(a, b)c" gives a, b
	/// and c.
	/// </summary>
	public static string[] parseCodeStringToCodeList(string source)
	{
		string[] result = source.Split(new char[]{',', ' ', '(', ')'}, StringSplitOptions.RemoveEmptyEntries);
		
		return result;
	}

	/// <summary>
	/// Tests val against a comma list of numbers and ranges, such as "1-3,5,8-". Here "-3" means at
	/// most 3 and "8-" means at least 8, so 9 matches through "8-". Every '-' is read as a range
	/// separator. A token that is not a number makes Int32.Parse throw out of this method.
	/// </summary>
	public static bool isRangeIn(string rangeString, int val)
	{
		string[] sp = rangeString.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
		
		for (int i = 0; i < sp.Length; i++)
		{
			if (sp[i].IndexOf("-") >= 0)
			{
				string[] temp = sp[i].Split(new char[]{'-'});
				if (String.IsNullOrEmpty(temp[0]))
				{
					if (val <= Int32.Parse(temp[1]))
					{
						return true;
					}
				}
				else if (String.IsNullOrEmpty(temp[1]))
				{
					if (val >= Int32.Parse(temp[0]))
					{
						return true;
					}
				}
				else
				{
					if (val >= Int32.Parse(temp[0]) && val <= Int32.Parse(temp[1]))
					{
						return true;
					}
				}
			}
			else
			{
				if (val == Int32.Parse(sp[i]))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Maps a currency or state key to its display prefix. The cash prefix carries bracketed color
	/// markup, and unknown keys give an empty string.
	/// </summary>
	public static string getCostPrefix(string name)
	{
		switch(name)
		{
		case "cash":
			return "[ffdd55]USD [-]";
			
		case "coin":
			return "(c)";
			
		case "ruby":
			return "(r)";
			
		case "bucks":
			return "(b)";
			
		case "isNotSale":
			return "Not sale";
			
		case "isMaxUpgrade":
			return "Max";
			
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Chooses the ordinal suffix from the last digit, except that tens digit 1 forces "th". So 11,
	/// 12 and 112 give TH, while 21 gives ST and 23 gives RD. Negative numbers fall to the default
	/// case.
	/// </summary>
	public static string getNumberSeqString(int num, bool highWord = true)
	{
		switch (num % 100 / 10 == 1 ? 0 : num % 10)
		{
		case 1:
			return highWord ? string.Format("{0}ST", num) : string.Format("{0}st", num);
		case 2:
			return highWord ? string.Format("{0}ND", num) : string.Format("{0}nd", num);
		case 3:
			return highWord ? string.Format("{0}RD", num) : string.Format("{0}rd", num);
		default:
			return highWord ? string.Format("{0}TH", num) : string.Format("{0}th", num);
		}
	}

	/// <summary>
	/// Same suffix rule as getNumberSeqString, wrapped in two rich-text color tags. The number is
	/// formatted with N0, so it gets the current culture's thousands separators.
	/// </summary>
	public static string numberToOrdinary(int num, string color1, string color2, bool capital = false)
	{
		switch(num % 100 / 10 == 1 ? 0 : num % 10)
		{
		case 1:
			return capital
				? string.Format("<color={0}>{1}</color><color={2}>ST</color>", color1, num.ToString("N0"), color2)
				: string.Format("<color={0}>{1}</color><color={2}>st</color>", color1, num.ToString("N0"), color2);
		case 2:
			return capital 
				? string.Format("<color={0}>{1}</color><color={2}>ND</color>", color1, num.ToString("N0"), color2)
				: string.Format("<color={0}>{1}</color><color={2}>nd</color>", color1, num.ToString("N0"), color2);
		case 3:
			return capital
				? string.Format("<color={0}>{1}</color><color={2}>RD</color>", color1, num.ToString("N0"), color2)
				: string.Format("<color={0}>{1}</color><color={2}>rd</color>", color1, num.ToString("N0"), color2);
		default:
			return capital
				? string.Format("<color={0}>{1}</color><color={2}>TH</color>", color1, num.ToString("N0"), color2)
				: string.Format("<color={0}>{1}</color><color={2}>th</color>", color1, num.ToString("N0"), color2);
		}
	}
	
	/// <summary>
	/// short string expr: 2341324 -> 2M , 1000 -> 1K
	/// </summary>
	public static string intToSimple(double num, bool capital = false)
	{
		// Each tier divides as a float and keeps at most one decimal, so 2341324 gives "2.3m".
		// Rounding can reach the next tier's value: 999999 gives "1000k". Values under 1000 always
		// show one decimal, for example "999.0".
		if (num >= 1000000000000d)
		{
			return ((float)num/1000000000000f).ToString("0.#") + (capital ? "TR" : "tr");	
		}
		if (num >= 1000000000d)
		{
			return ((float)num/1000000000f).ToString("0.#") + (capital ? "B" : "b");	
		}
		if (num >= 1000000d)
		{
			return ((float)num/1000000f).ToString("0.#") + (capital ? "M" : "m");	
		}
		if (num >= 1000d)
		{
			return ((float)num/1000f).ToString("0.#") + (capital ? "K" : "k");	
		}
		return num.ToString("0.0");
	}

	/// <summary>
	/// Plain ordinal with the same teen rule as the other ordinal helpers and no number grouping.
	/// </summary>
	public static string numberToOrdinary(int num, bool capital = false)
	{
		switch(num % 100 / 10 == 1 ? 0 : num % 10)
		{
		case 1:
			return capital ? string.Format("{0}ST", num) : string.Format("{0}st", num);
		case 2:
			return capital ? string.Format("{0}ND", num) : string.Format("{0}nd", num);
		case 3:
			return capital ? string.Format("{0}RD", num) : string.Format("{0}rd", num);
		default:
			return capital ? string.Format("{0}TH", num) : string.Format("{0}th", num);
		}
	}
	
	public static void setToChild(GameObject obj, GameObject parent, bool setToParent = true)
	{
		setToChild(obj, parent, Vector3.zero, Quaternion.identity, Vector3.one, setToParent);
	}
	
	/// <summary>
	/// Re-parents obj and then applies local scale, rotation and position. When the new parent is a
	/// RectTransform, the anchoredPosition and sizeDelta are restored after SetParent, and the try
	/// block swallows the failure when obj has no RectTransform. With setToParent false, obj goes
	/// back to its old parent, and the parent setter keeps the world pose computed under the new
	/// parent.
	/// </summary>
	public static void setToChild(GameObject obj, GameObject parent, Vector3 pos, Quaternion rot, Vector3 scale, bool setToParent = true)
	{
		Vector2 prePos = Vector2.zero;
		Vector2 preScale = Vector2.zero;
		
		if (obj.GetComponent<RectTransform>() != null)
		{
			prePos = (obj.transform as RectTransform).anchoredPosition;
			preScale = (obj.transform as RectTransform).sizeDelta;
		}
		
		Transform beforeParent = obj.transform.parent;
		if (parent.GetComponent<RectTransform>() != null)
		{
			obj.transform.SetParent(parent.transform);
			try
			{
				(obj.transform as RectTransform).anchoredPosition = prePos;
				(obj.transform as RectTransform).sizeDelta = preScale;
			}
			catch
			{
			}
		}
		else
		{
			obj.transform.parent = parent.transform;
		}
		
		obj.transform.localScale = scale;
		obj.transform.localRotation = rot;
		obj.transform.localPosition = pos;
		
		if (!setToParent)
		{
			obj.transform.parent = beforeParent;
		}
	}

	/// <summary>
	/// Activates only the element at index num and deactivates the rest. An out-of-range num leaves
	/// every element inactive.
	/// </summary>
	public static void tabSelect(GameObject[] selectionList, int num)
	{
		if (selectionList == null)
		{
			return;
		}
		
		for(int i=0; i<selectionList.Length; i++)
		{
			if (i == num)
			{
				selectionList[i].SetActive(true);
			}
			else
			{
				selectionList[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Moves from dealer toward suffer by the smaller of attackRadius and their distance, so the
	/// point never passes suffer. When the two points coincide, the normalized direction is zero
	/// and the result is dealer.
	/// </summary>
	public static Vector3 getHitPoint(Vector3 dealer, Vector3 suffer, float attackRadius)
	{
		Vector3 hitPoint = dealer+((suffer-dealer).normalized*(attackRadius<Vector3.Distance(dealer, suffer)?attackRadius:Vector3.Distance(dealer, suffer)));
		return hitPoint;
	}

	/// <summary>
	/// Serialization clone like DeepCopy, but it takes any object and casts the result to T, which
	/// throws if the copy is not a T.
	/// </summary>
	public static class GenericCopier<T>
	{
		public static T DeepCopy(object objectToCopy)
		{
			using (MemoryStream memStream = new MemoryStream())
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				binaryFormatter.Serialize(memStream, objectToCopy);
				memStream.Seek(0, SeekOrigin.Begin);
				return (T)binaryFormatter.Deserialize(memStream);
			}
		}
	}

	/// <summary>
	/// Returns the first index whose element equals arg under the default comparer, or -1.
	/// </summary>
	public static int getIndexOfArray<T>(T[] array, T arg)
	{
		for(int i=0; i<array.Length;i++)
		{
			if(EqualityComparer<T>.Default.Equals(array[i], arg))
			{
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Wraps the index around the list in both directions. With 3 items, 7 maps to 1, and -1 maps
	/// to -1 % 3 = -1 and then to 2. A null or empty list gives default(T).
	/// </summary>
	public static T getObjectFromList<T>(List<T> list, int index)
	{
		if (list == null || list.Count == 0)
		{
			return default(T);
		}
		
		int idx = index % list.Count;
		if (idx < 0)
		{
			idx = list.Count + idx; 
		}
		
		return list[idx];
	}

	/// <summary>
	/// Joins "key value" entries with the separator between them only, not after the last. For
	/// example, hp 10 and atk 5 give "hp 10 atk 5". A non-null color wraps each value in a color
	/// tag.
	/// </summary>
	public static string pairToText(DCStringIntPair[] statList, string colorName = null, string splitLatter = " ")
	{
		if (statList == null) return string.Empty;
		
		string result = string.Empty;
		int num = 0;
		foreach(DCStringIntPair pair in statList)
		{
			if (colorName != null)
			{
				result = result + string.Format("{0} <color={1}>{2}</color>", pair.key, colorName, pair.val.ToString());
			}
			else
			{
				result = result + string.Format("{0} {1}", pair.key, pair.val.ToString());
			}
			
			if (num < statList.Length - 1 && splitLatter != null)
			{
				result = result + splitLatter;
			}
			num++;
		}
		
		return result;	
	}

	/// <summary>
	/// Computes a window [startPoint, endPoint), with the end exclusive, centered on windowPos and
	/// clamped to [0, size). With size 10, window 4 and position 5, it starts at 3 and ends at 7.
	/// An odd window of 5 puts the extra slot before the position, giving 2 to 7. A window as large
	/// as the list covers all of it.
	/// </summary>
	public static void GetListWindow(int size, int windowSize, int windowPos, ref int startPoint, ref int endPoint)
	{
		if (windowSize >= size)
		{
			startPoint = 0;
			endPoint = size;
			return;
		}
		
		int pointStart = windowPos - Mathf.CeilToInt( windowSize / 2f );
		int pointEnd = windowPos + Mathf.FloorToInt( windowSize / 2f ) - 1;
		
		if (pointStart < 0)
		{
			startPoint = 0;
			endPoint = windowSize;
			return;
		}
		
		if (pointEnd >= size)
		{
			startPoint = size - windowSize;
			endPoint = size;
			return;
		}
		
		startPoint = pointStart;
		endPoint = pointEnd + 1;
	}

	/// <summary>
	/// Matches on the collider's own GameObject and returns the first hit index, or -1.
	/// </summary>
	public static int FindIndexHitData(RaycastHit[] hits, GameObject obj)
	{
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].collider.gameObject == obj)
			{
				return i;
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Sets the layer depth-first on the whole subtree, including obj itself.
	/// </summary>
	public static void ChangeLayersRecursively(Transform obj, int layer)
	{
		obj.gameObject.layer = layer;
		foreach (Transform child in obj)
		{
			ChangeLayersRecursively(child, layer);
		}
	}

	/// <summary>
	/// Copies the current render target's pixels at full screen size, so what it captures depends
	/// on when in the frame it is called. Apply uploads the pixels so the texture can be drawn.
	/// </summary>
	public static Texture2D TakeShot()
	{
		int width = Screen.width;
		int height = Screen.height;
		Texture2D result = new Texture2D(width, height, TextureFormat.RGB24, false);
		
		result.ReadPixels(new Rect(0, 0, (float)width, (float)height), 0, 0);
		result.Apply();
		return result;
	}

	/// <summary>
	/// Returns 0 to 1 for where current sits between start and end, clamped. Equal ends return 1.
	/// With start 10, end 0 and current 2, onlyRightDirection swaps the ends and gives 0.2; without
	/// it the result is (2-10)/(0-10), which is 0.8.
	/// </summary>
	public static float InverseLerpDouble(double start, double end, double current, bool onlyRightDirection)
	{
		if (start == end)
		{
			return 1f;
		}
		
		double min, max;
		
		if (start > end && onlyRightDirection)
		{
			min = end;
			max = start;
		}
		else
		{
			min = start;
			max = end;
		}
		
		float result = (float)((current-min)/(max-min));
		
		if (result < 0f)
		{
			return 0f;	
		}
		
		if (result > 1f)
		{
			return 1f;
		}
		
		return result;
	}
	
	/// <summary>
	/// Shows the two largest nonzero units plus the next: DD:HH:MM with days, HH:MM:SS with hours,
	/// otherwise MM:SS. So 1 day, 2 hours and 3 minutes gives "01:02:03", the same shape as a time
	/// measured in hours.
	/// </summary>
	public static string GetTimeString(TimeSpan time)
	{
		string timeString = string.Empty;
		if (time.Days > 0)
		{
			timeString = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Days, time.Hours, time.Minutes);
		}
		else if (time.Hours > 0)
		{
			timeString = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
		}
		else
		{
			timeString = string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
		}
		return timeString;
	}

	/// <summary>
	/// Returns only the seconds component (0 to 59), not TotalSeconds, so 90 seconds gives 30.
	/// </summary>
	public static int GetTimeSeconds(TimeSpan time)
	{
		return time.Seconds;
	}
}
