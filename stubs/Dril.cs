// Stand-in for the maker's settings registry Ixvera.Ctlrsvc.Dril: a table key -> (getter, setter).
// GetSetting returns an item per known key; SetSetting calls the setter; a null setter means read-only.
using System;
using System.Collections.Generic;

namespace Ixvera.Ctlrsvc.Dril
{
	public class SettingItem
	{
		public string Key { get; set; }
		public string Value { get; set; }
	}

	public class PossibleValues { }

	public class SettingsImplementation<TList, TItem, TKeys>
		where TList : ICollection<TItem>, new()
		where TItem : SettingItem, new()
		where TKeys : IEnumerable<string>
	{
		private readonly Dictionary<string, Tuple<Func<string>, Action<string>>> mSettings = new Dictionary<string, Tuple<Func<string>, Action<string>>>();

		public void Add(string key, Func<string> getter, Action<string> setter)
		{
			mSettings.Add(key, Tuple.Create(getter, setter));
		}

		public TList GetSetting(TKeys keys)
		{
			TList items = new TList();
			foreach (string key in keys)
			{
				if (mSettings.TryGetValue(key, out var setting))
				{
					items.Add(new TItem { Key = key, Value = setting.Item1() });
				}
			}
			return items;
		}

		public TList GetSecretSetting(TKeys keys)
		{
			return GetSetting(keys);
		}

		public void SetSetting(TList items)
		{
			foreach (TItem item in items)
			{
				if (mSettings.TryGetValue(item.Key, out var setting) && setting.Item2 != null)
				{
					setting.Item2(item.Value);
				}
			}
		}

		public void SetSecretSetting(TList items)
		{
			SetSetting(items);
		}
	}
}
