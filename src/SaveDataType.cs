/*
 * Each wrapper keeps its key and an in-memory copy: reads come from memory, and each change is
 * written to PlayerPrefs at once. Call load before using a value, because until then it holds only
 * the constructor's initial value or empty defaults. Scalars use the matching PlayerPrefs getter
 * and setter, while collections are rewritten whole as LitJson JSON on every change. boolMatrix is
 * a flat SavedArray addressed by row and column.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Saved values kept in PlayerPrefs under their keys: load reads the saved value (or the default), a set saves it,
/// delete removes the key and goes back to the default given at load. Lists, arrays and tables are saved as JSON.
/// </summary>
namespace SaveDataType
{
	/// <summary>One value under its key; the subclasses say how PlayerPrefs keeps it.</summary>
	public abstract class SavedValue<T>
	{
		protected readonly string key;
		/// <summary>
		/// The value delete restores, which is the constructor's initial value until load replaces
		/// it.
		/// </summary>
		T def;
		T value;

		protected SavedValue(string key, T initial) { this.key = key; def = value = initial; }

		protected abstract T Read(T defaultValue);
		protected abstract void Write(T value);

		public void load(T defaultValue)
		{
			def = defaultValue;
			// Read hands defaultValue to the PlayerPrefs getter, so a missing key yields it.
			value = Read(defaultValue);
		}

		public T data
		{
			get { return value; }
			set { this.value = value; Write(value); }
		}

		/// <summary>
		/// Nothing is written, so the key stays absent until the next set.
		/// </summary>
		public void delete() { PlayerPrefs.DeleteKey(key); value = def; }
	}

	public class mBool : SavedValue<bool>
	{
		public mBool(string key) : base(key, false) { }
		/// <summary>
		/// Stored as int 1 or 0, and any nonzero int reads as true.
		/// </summary>
		protected override bool Read(bool d) { return PlayerPrefs.GetInt(key, d ? 1 : 0) != 0; }
		protected override void Write(bool v) { PlayerPrefs.SetInt(key, v ? 1 : 0); }
	}

	public class mInt : SavedValue<int>
	{
		public mInt(string key) : base(key, 0) { }
		protected override int Read(int d) { return PlayerPrefs.GetInt(key, d); }
		protected override void Write(int v) { PlayerPrefs.SetInt(key, v); }
	}

	public class mFloat : SavedValue<float>
	{
		public mFloat(string key) : base(key, 0f) { }
		protected override float Read(float d) { return PlayerPrefs.GetFloat(key, d); }
		protected override void Write(float v) { PlayerPrefs.SetFloat(key, v); }
	}

	public class mString : SavedValue<string>
	{
		public mString(string key) : base(key, string.Empty) { }
		protected override string Read(string d) { return PlayerPrefs.GetString(key, d); }
		protected override void Write(string v) { PlayerPrefs.SetString(key, v); }
	}

	/// <summary>A list of distinct strings.</summary>
	public class stringSingleList
	{
		readonly string key;
		string[] defs = new string[0];
		List<string> items = new List<string>();

		public stringSingleList(string key) { this.key = key; }

		public void load(params string[] defaults)
		{
			defs = defaults;
			// A saved list fully replaces the defaults rather than merging with them: with
			// defaults {"a"} and saved ["b"], items becomes ["b"].
			items = PlayerPrefs.HasKey(key) ? JsonMapper.ToObject<List<string>>(PlayerPrefs.GetString(key)) : new List<string>(defaults);
		}

		public bool ContainsItem(string item) { return items.Contains(item); }

		public void addItem(string item)
		{
			// A duplicate changes nothing and is not written.
			if (items.Contains(item))
				return;
			items.Add(item);
			PlayerPrefs.SetString(key, JsonMapper.ToJson(items));
		}

		public void delete() { PlayerPrefs.DeleteKey(key); items = new List<string>(defs); }
	}

	/// <summary>A fixed-size array; a set of one element saves the whole array.</summary>
	public class SavedArray<T>
	{
		readonly string key;
		readonly int size;
		T[] defs = new T[0];
		T[] items;

		public SavedArray(string key, int size) { this.key = key; this.size = size; items = new T[size]; }

		public void load(params T[] defaults)
		{
			defs = defaults;
			// Saved entries overlay the defaults by index. For example, size 3, defaults {true}
			// and saved [false, true] give [false, true, false]. Saved entries past size are
			// dropped.
			items = Defaults();
			if (PlayerPrefs.HasKey(key))
			{
				T[] saved = JsonMapper.ToObject<T[]>(PlayerPrefs.GetString(key));
				for (int i = 0; i < size && i < saved.Length; i++)
					items[i] = saved[i];
			}
		}

		T[] Defaults()
		{
			T[] arr = new T[size];
			// Defaults beyond size are ignored, and unfilled slots stay default(T).
			for (int i = 0; i < size && i < defs.Length; i++)
				arr[i] = defs[i];
			return arr;
		}

		public T this[int idx]
		{
			get { return items[idx]; }
			// Setting one element reserializes the whole array.
			set { items[idx] = value; PlayerPrefs.SetString(key, JsonMapper.ToJson(items)); }
		}

		public void delete() { PlayerPrefs.DeleteKey(key); items = Defaults(); }
	}

	public class stringArray : SavedArray<string>
	{
		public stringArray(string key, int size) : base(key, size) { }
	}

	public class intArray : SavedArray<int>
	{
		public intArray(string key, int size) : base(key, size) { }
	}

	public class boolArray : SavedArray<bool>
	{
		public boolArray(string key, int size) : base(key, size) { }
	}

	/// <summary>A rows x cols table of flags.</summary>
	public class boolMatrix
	{
		readonly SavedArray<bool> cells;
		readonly int cols;

		public boolMatrix(string key, int rows, int cols)
		{
			this.cols = cols;
			// Row-major layout: cell (row, col) sits at row * cols + col, so with cols 3, cell (1,
			// 2) is index 5. Defaults given to load follow this flat order.
			cells = new SavedArray<bool>(key, rows * cols);
		}

		public void load(params bool[] defaults) { cells.load(defaults); }

		public bool this[int row, int col]
		{
			get { return cells[row * cols + col]; }
			set { cells[row * cols + col] = value; }
		}

		public void delete() { cells.delete(); }
	}

	/// <summary>Items of T by key, saved as JSON.</summary>
	public class mClassTable<T>
	{
		readonly string key;
		Dictionary<string, T> items = new Dictionary<string, T>();

		public mClassTable(string key) { this.key = key; }

		public void load()
		{
			// Without a saved key the table starts empty, because there are no defaults.
			items = PlayerPrefs.HasKey(key) ? JsonMapper.ToObject<Dictionary<string, T>>(PlayerPrefs.GetString(key)) : new Dictionary<string, T>();
		}

		public bool containItem(string itemKey) { return items.ContainsKey(itemKey); }

		/// <summary>
		/// An absent key throws KeyNotFoundException, so check containItem first.
		/// </summary>
		public T this[string itemKey] { get { return items[itemKey]; } }

		public void addItem(string itemKey, T value)
		{
			items[itemKey] = value;
			Save();
		}

		public void removeItem(string itemKey)
		{
			// Storage is rewritten only when something was actually removed.
			if (items.Remove(itemKey))
				Save();
		}

		public void delete() { PlayerPrefs.DeleteKey(key); items = new Dictionary<string, T>(); }

		void Save() { PlayerPrefs.SetString(key, JsonMapper.ToJson(items)); }
	}
}
