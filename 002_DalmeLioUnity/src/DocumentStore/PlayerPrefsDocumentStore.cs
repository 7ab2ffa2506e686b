/*
 * Persists documents as JSON strings in PlayerPrefs, under keys prefixed with a base name. Put
 * serializes through JsonFx and saves immediately. GetOrNull reads the string back and
 * deserializes it, returning null when nothing is stored or when reading throws.
 */
using System;
using System.Text;
using JsonFx.Json;
using UnityEngine;

namespace DalmeLio.Unity.DocumentStore
{
	/// <summary>
	/// Stores documents in Unity's PlayerPrefs storage.
	/// </summary>
	public class PlayerPrefsDocumentStore : IDocumentStore, IDocumentSource
	{
		private readonly string _keyBase;
		
		public PlayerPrefsDocumentStore(string keyBase)
		{
			// A null base becomes empty, so key "save" maps to ".save"; with base "game" it maps
			// to "game.save".
			_keyBase = keyBase ?? string.Empty;
		}
		
		private string GetFullKey(string key)
		{
			return _keyBase + "." + key;
		}
		
		void IDocumentStore.Put<T>(string key, T item)
		{
			var fullKey = GetFullKey(key);
			var writer = new JsonWriter();

			var content = writer.Write(item);
			
			PlayerPrefs.SetString(fullKey, content);
			// Flushes to disk after every single write rather than waiting for application exit.
			PlayerPrefs.Save();

		    // Logs the short key, not the prefixed one.
		    this.D("Saved item of type {0} to player prefs with key {1}.", (item==null)?"null":item.GetType().Name, key);
		}

		T IDocumentSource.GetOrNull<T>(string key)
		{
			try
			{
				var fullKey = GetFullKey(key);
				var content = PlayerPrefs.GetString(fullKey);

				// PlayerPrefs.GetString returns an empty string for a missing key, so a stored
				// empty string also counts as absent.
				if (string.IsNullOrEmpty(content))
				{
					this.D("No item of type {0} found in player prefs with key {1}.", typeof(T).Name, key);
					return null;
				}

				var reader = new JsonReader();
				var item = reader.Read<T>(content);

				this.D("Found item of type {0} in player prefs with key {1}.", typeof(T).Name, key);
				return item;
			}
			catch (Exception e)
			{
				e.Log("Exception while getting generic type {0}.", typeof(T).Name);
				return null;
			}
		}
	}
}
