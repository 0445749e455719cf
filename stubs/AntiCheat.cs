// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat): ObscuredInt/Float/Bool/String keep their value
// xor-ed with a random per-instance key; implicit conversions both ways, as the toolkit has.
using System;
using System.Globalization;
using CodeStage.AntiCheat.Common;

namespace CodeStage.AntiCheat.Common
{
	public static class ThreadSafeRandom
	{
		[ThreadStatic] static Random random;
		public static int Next(int minValue, int maxValue) { return (random ?? (random = new Random())).Next(minValue, maxValue); }
	}
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IFormattable
	{
		int currentCryptoKey;
		int hiddenValue;

		ObscuredInt(int value)
		{
			currentCryptoKey = ThreadSafeRandom.Next(1, int.MaxValue);
			hiddenValue = value ^ currentCryptoKey;
		}

		public int GetDecrypted() { return hiddenValue ^ currentCryptoKey; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.GetDecrypted(); }
		public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.GetDecrypted() + 1); }
		public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.GetDecrypted() - 1); }

		public bool Equals(ObscuredInt other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public int CompareTo(ObscuredInt other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format) { return GetDecrypted().ToString(format); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IFormattable
	{
		int currentCryptoKey;
		int hiddenValue;

		ObscuredFloat(float value)
		{
			currentCryptoKey = ThreadSafeRandom.Next(1, int.MaxValue);
			hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
		}

		public float GetDecrypted() { return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey); }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.GetDecrypted(); }
		public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.GetDecrypted() + 1f); }
		public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.GetDecrypted() - 1f); }

		public bool Equals(ObscuredFloat other) { return GetDecrypted().Equals(other.GetDecrypted()); }
		public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public int CompareTo(ObscuredFloat other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format) { return GetDecrypted().ToString(format); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		byte currentCryptoKey;
		int hiddenValue;

		ObscuredBool(bool value)
		{
			currentCryptoKey = (byte)ThreadSafeRandom.Next(1, 150);
			hiddenValue = (value ? 213 : 181) ^ currentCryptoKey;
		}

		public bool GetDecrypted() { return currentCryptoKey != 0 && (hiddenValue ^ currentCryptoKey) == 213; }

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return value.GetDecrypted(); }

		public bool Equals(ObscuredBool other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredBool && Equals((ObscuredBool)obj); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
	}

	[Serializable]
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		readonly string currentCryptoKey;
		readonly char[] hiddenValue;

		ObscuredString(string value)
		{
			currentCryptoKey = ThreadSafeRandom.Next(100, 10000).ToString(CultureInfo.InvariantCulture);
			hiddenValue = Xor(value.ToCharArray(), currentCryptoKey);
		}

		static char[] Xor(char[] chars, string key)
		{
			char[] result = new char[chars.Length];
			for (int i = 0; i < chars.Length; i++) result[i] = (char)(chars[i] ^ key[i % key.Length]);
			return result;
		}

		public string GetDecrypted() { return new string(Xor(hiddenValue, currentCryptoKey)); }

		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return value == null ? null : value.GetDecrypted(); }

		public static bool operator ==(ObscuredString a, ObscuredString b)
		{
			if (ReferenceEquals(a, b)) return true;
			if ((object)a == null || (object)b == null) return false;
			return a.GetDecrypted() == b.GetDecrypted();
		}
		public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }

		public bool Equals(ObscuredString other) { return this == other; }
		public override bool Equals(object obj) { return Equals(obj as ObscuredString); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted(); }
	}
}
