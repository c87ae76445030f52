// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs: typed values kept obscured (XOR + base64, with a type tag) in UnityEngine.PlayerPrefs.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		const string CryptoKey = "e806f6";
		const char TagInt = 'i';
		const char TagFloat = 'f';
		const char TagString = 's';
		const char TagBool = 'b';

		static string Xor(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
				sb.Append((char)(text[i] ^ CryptoKey[i % CryptoKey.Length]));
			return sb.ToString();
		}

		static string Obscure(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(Xor(text)));
		}

		static string Reveal(string text)
		{
			try
			{
				return Xor(Encoding.UTF8.GetString(Convert.FromBase64String(text)));
			}
			catch (FormatException)
			{
				return null;
			}
		}

		static string PrefKey(string key)
		{
			return Obscure(key);
		}

		static void Write(string key, char tag, string value)
		{
			PlayerPrefs.SetString(PrefKey(key), Obscure(tag + value));
		}

		// the stored text of the key when it holds a value of that type, else null
		static string Read(string key, char tag)
		{
			string prefKey = PrefKey(key);
			if (!PlayerPrefs.HasKey(prefKey)) return null;
			string raw = Reveal(PlayerPrefs.GetString(prefKey));
			if (string.IsNullOrEmpty(raw) || raw[0] != tag) return null;
			return raw.Substring(1);
		}

		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(PrefKey(key));
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(PrefKey(key));
		}

		public static void SetInt(string key, int value)
		{
			Write(key, TagInt, value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int result;
			string text = Read(key, TagInt);
			return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Write(key, TagFloat, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float result;
			string text = Read(key, TagFloat);
			return text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Write(key, TagString, value ?? string.Empty);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string text = Read(key, TagString);
			return text ?? defaultValue;
		}

		public static void SetBool(string key, bool value)
		{
			Write(key, TagBool, value ? "1" : "0");
		}

		public static bool GetBool(string key, bool defaultValue = false)
		{
			string text = Read(key, TagBool);
			return text != null ? text == "1" : defaultValue;
		}
	}
}
