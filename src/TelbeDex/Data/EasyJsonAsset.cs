/*
 * Inspector asset that keeps a T in cache and writes it to, or reads it from, a JSON file under
 * the streaming assets folder; subclasses can override TestDataToJson and JsonToData to change the
 * text format.
 */
using NaughtyAttributes;
using System.IO;
using UnityEngine;

namespace Obbera.TelbeDex.Data
{
	public abstract class EasyJsonAsset<T> : ScriptableObject
	{
		[ShowNativeProperty]
		string FullPath => Application.streamingAssetsPath + Path;

		[ShowNativeProperty]
		protected virtual string TestDataToJson => JsonUtility.ToJson(cache, prettyPrint: true);

		[SerializeField]
		protected T cache;

		[SerializeField]
		public string Path = "/Folder/name.json";

		[Button]
		protected void SaveToAsset()
		{
			File.WriteAllText(FullPath, TestDataToJson);
			Debug.LogFormat("SavedTo From {0}", FullPath);
		}

		[Button]
		public T Load()
		{
			var jsonFile = File.ReadAllText(FullPath);
			cache = JsonToData(jsonFile);

			Debug.LogFormat("Loaded From {0}", FullPath);

			return (cache);
		}

		public virtual T JsonToData(string json)
		{
			return JsonUtility.FromJson<T>(json);
		}
	}
}
