/*
 * Saves and loads levels as text. Entries are separated by '*'. Each entry holds a resource path
 * and nine comma-separated position, rotation and scale numbers. These can be followed by '#' and
 * a list of components separated by '%', each written as a type name, '@', then comma-separated
 * data. Loading clears every LevelObject, instantiates each entry from Resources, applies its
 * transform, then finds or adds each named component and passes it the data. The last loaded text
 * is kept for ReloadLevel.
 */
using UnityEngine;
using System;
using System.Globalization;

public class LoadSave : MonoBehaviour {

	private static LoadSave instance;
	public static LoadSave Instance {
		get { return instance; }
	}
	
	private string currentLevel;
	
	public void Awake () {
		instance = this;
	}
	
	// remove static instance on application quit, as it stops the object from being fully removed
	public void OnApplicationQuit () {
		instance = null;
	}
	
	public void ReloadLevel () {
		// Replays the text kept by the most recent LoadLevel call.
		LoadLevel(currentLevel);
	}
	
	public void LoadLevel (TextAsset textAsset) {
		LoadLevel(textAsset.text);
	}
	
	public void ClearLevel () {
		LevelObject[] existingObjects = (LevelObject[])FindObjectsOfType(typeof(LevelObject));
		if (existingObjects != null) {
			for (int i = 0; i < existingObjects.Length; i++) {
				// Destroyed immediately, so the old objects are gone before the new level is
				// instantiated in the same call.
				DestroyImmediate(existingObjects[i].gameObject);
			}
		}
	}
	
	public void LoadLevel (string levelData) {
		// A culture-neutral number format with '.' as the decimal separator, so components parse
		// numbers the same way whatever the machine's locale.
		NumberFormatInfo nfi = new CultureInfo(string.Empty, false).NumberFormat;
		nfi.NumberDecimalSeparator = ".";
		
		ClearLevel();
		
		currentLevel = levelData;
		
		string[] levelObjects = levelData.Split('*');
		foreach (string line in levelObjects) {
			string[] splitLine = line.Split('#');
			
			string lineTRS = splitLine[0];
			string[] trs = lineTRS.Split(',');
			string reference = trs[0];
			// trs[0] is the resource path; ReadTRS reads fields 1 to 9.
			GameObject go = (GameObject)Instantiate(Resources.Load(reference));
			ReadTRS(trs, go);
			
			if (splitLine.Length > 1) {
				string componentBatch = splitLine[1];
				string[] components = componentBatch.Split('%');
				foreach (string component in components) {
					string[] lineComponent = component.Split('@');
					string componentName = lineComponent[0];
					string[] componentData = lineComponent[1].Split(',');
					
					// A component already on the prefab is reused and only receives its data;
					// otherwise it is added by its type name.
					Serializable componentToAdd = (Serializable)go.gameObject.GetComponent(componentName);
					if (componentToAdd == null) {
						componentToAdd = (Serializable)go.gameObject.AddComponent(componentName);
					}
					componentToAdd.SetSerializedData(componentData, nfi);
				}
			}
		}
	}
	
	public string SaveLevel () {
		LevelObject[] existingObjects = (LevelObject[])FindObjectsOfType(typeof(LevelObject));
		
		if (existingObjects.Length == 0) {
			Debug.LogError("No current LevelObjects found");
			return null;
		}
		
		string saveString = string.Empty;
		
		foreach (LevelObject levelObject in existingObjects) {
			saveString += levelObject.path + ",";
			saveString += WriteTRS(levelObject);
			saveString += "#";
			
			Serializable[] components = levelObject.GetComponentsInChildren<Serializable>();
			foreach (Serializable component in components) {
				// GetType supplies the type name that LoadLevel later passes to GetComponent and
				// AddComponent.
				saveString += component.GetType() + "@" + component.GetSerializedData() + "%";
			}
			saveString = saveString.Substring(0, saveString.Length - 1); // remove last %
			
			saveString += "*";
		}
		saveString = saveString.Substring(0, saveString.Length - 1); // remove last *
		
		return saveString;
	}
	
	public static void ReadTRS (string[] data, GameObject gameObject) {
		CultureInfo ci = CultureInfo.InvariantCulture;
		gameObject.transform.position = new Vector3(float.Parse(data[1], ci), float.Parse(data[2], ci), float.Parse(data[3], ci));
		gameObject.transform.eulerAngles = new Vector3(float.Parse(data[4], ci), float.Parse(data[5], ci), float.Parse(data[6], ci));
		gameObject.transform.localScale = new Vector3(float.Parse(data[7], ci), float.Parse(data[8], ci), float.Parse(data[9], ci));
	}
	
	public static string WriteTRS (LevelObject levelObject) {
		Transform t = levelObject.gameObject.transform;
		CultureInfo ci = CultureInfo.InvariantCulture;
		// Invariant culture keeps '.' as the decimal mark, matching what ReadTRS parses.
		string trsString =
			t.position.x.ToString(ci) + "," + t.position.y.ToString(ci) + "," + t.position.z.ToString(ci)
			+ "," + t.eulerAngles.x.ToString(ci) + "," + t.eulerAngles.y.ToString(ci) + "," + t.eulerAngles.z.ToString(ci)
			+ "," + t.localScale.x.ToString(ci) + "," + t.localScale.y.ToString(ci) + "," + t.localScale.z.ToString(ci);
		
		return trsString;
	}
	
}
