using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Taps.Services {
	/// <summary>
	/// Keeps each saved object as JSON in a file of its own under the persistent data folder.
	/// </summary>
	public class StorageService
	{
		// The models keep their data in public fields
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public void Save(object data, string key)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(GetPath(key), JsonSerializer.Serialize(data, data.GetType(), options));
		}

		// Nothing saved under the key gives null
		public T Load<T>(string key) where T : class
		{
			var path = GetPath(key);
			if(!File.Exists(path))
			{
				return null;
			}
			return JsonSerializer.Deserialize<T>(File.ReadAllText(path), options);
		}

		private string GetPath(string key)
		{
			return Path.Combine(Application.persistentDataPath, key + ".json");
		}
	}
}
