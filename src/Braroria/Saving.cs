using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// Save store over PlayerPrefs. While a world is selected (SaveFileNumber above -1) every key is
	/// kept under that world's prefix, except the slot keys worldName{i} and lastPlayTime{i} that
	/// the world list reads for every slot.
	/// </summary>
	public static class Saving
	{
		public static int SaveFileNumber = -1;

		// PlayerPrefs cannot list its keys, so each world keeps the names of its keys in one
		// string entry, which DeleteWorld walks.
		const string KeyListName = "savedKeys";
		static int keyListWorld = -1;
		static HashSet<string> keyList;

		static bool IsSlotKey(string key)
		{
			return key.StartsWith("worldName", StringComparison.Ordinal) || key.StartsWith("lastPlayTime", StringComparison.Ordinal);
		}

		static string WorldPrefix(int world)
		{
			return "world" + world + "_";
		}

		static string Scope(string key)
		{
			if (SaveFileNumber > -1 && !IsSlotKey(key))
			{
				return WorldPrefix(SaveFileNumber) + key;
			}
			return key;
		}

		static string Written(string key)
		{
			string scoped = Scope(key);
			if (SaveFileNumber > -1 && !IsSlotKey(key))
			{
				if (keyList == null || keyListWorld != SaveFileNumber)
				{
					keyList = new HashSet<string>(ReadKeyList(SaveFileNumber));
					keyListWorld = SaveFileNumber;
				}
				if (keyList.Add(scoped))
				{
					PlayerPrefs.SetString(WorldPrefix(SaveFileNumber) + KeyListName, string.Join("\n", keyList));
				}
			}
			return scoped;
		}

		static string[] ReadKeyList(int world)
		{
			string list = PlayerPrefs.GetString(WorldPrefix(world) + KeyListName);
			return list.Length == 0 ? new string[0] : list.Split('\n');
		}

		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(Scope(key));
		}

		public static int GetInt(string key)
		{
			return PlayerPrefs.GetInt(Scope(key));
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(Written(key), value);
		}

		public static float GetFloat(string key)
		{
			return PlayerPrefs.GetFloat(Scope(key));
		}

		public static void SetFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(Written(key), value);
		}

		public static string GetString(string key)
		{
			return PlayerPrefs.GetString(Scope(key));
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(Written(key), value);
		}

		/// <summary>
		/// A long is kept as two ints, key_lowBits and key_highBits.
		/// </summary>
		public static long GetLong(string key)
		{
			return ((long)GetInt(key + "_highBits") << 32) | (uint)GetInt(key + "_lowBits");
		}

		public static void SetLong(string key, long value)
		{
			SetInt(key + "_lowBits", (int)(value & 0xFFFFFFFFL));
			SetInt(key + "_highBits", (int)(value >> 32));
		}

		/// <summary>
		/// Stored as one "x;y;z" string under the key itself, so HasKey sees it.
		/// </summary>
		public static Vector3 GetVector3(string key)
		{
			string[] parts = GetString(key).Split(';');
			if (parts.Length != 3)
			{
				return Vector3.zero;
			}
			return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
		}

		public static void SetVector3(string key, Vector3 value)
		{
			SetString(key, value.x.ToString("R", CultureInfo.InvariantCulture) + ";" + value.y.ToString("R", CultureInfo.InvariantCulture) + ";" + value.z.ToString("R", CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Stored as one comma-separated string; a missing key reads as an empty array.
		/// </summary>
		public static int[] GetIntArray(string key)
		{
			string text = GetString(key);
			if (text.Length == 0)
			{
				return new int[0];
			}
			string[] parts = text.Split(',');
			int[] values = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				values[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
			}
			return values;
		}

		public static void SetIntArray(string key, int[] values)
		{
			string[] parts = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				parts[i] = values[i].ToString(CultureInfo.InvariantCulture);
			}
			SetString(key, string.Join(",", parts));
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(Scope(key));
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Removes every key of the world in that slot, its slot keys and its world{i} folder, so
		/// the slot loads as a new world.
		/// </summary>
		public static void DeleteWorld(int fileIndex)
		{
			foreach (string key in ReadKeyList(fileIndex))
			{
				PlayerPrefs.DeleteKey(key);
			}
			PlayerPrefs.DeleteKey(WorldPrefix(fileIndex) + KeyListName);
			if (keyListWorld == fileIndex)
			{
				keyList = null;
			}
			PlayerPrefs.DeleteKey("worldName" + fileIndex);
			PlayerPrefs.DeleteKey("lastPlayTime" + fileIndex + "_lowBits");
			PlayerPrefs.DeleteKey("lastPlayTime" + fileIndex + "_highBits");
			PlayerPrefs.Save();

			string folder = Application.persistentDataPath + "/world" + fileIndex;
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
