using UnityEngine;
using System.Globalization;
using System;

//This script converts the state of a Monobehaviour to a string and restores it from string values
//In order to get or to set the serialized state we need to override GetSerializedData() and SetSerializedData()

public abstract class Serializable : MonoBehaviour
{
	/// <summary>
	/// Output must be readable back by SetSerializedData.
	/// </summary>
	public abstract string GetSerializedData();
	/// <summary>
	/// Parse numeric fields with nfi, not the current culture.
	/// </summary>
	public abstract void SetSerializedData(string[] data, NumberFormatInfo nfi);
}
