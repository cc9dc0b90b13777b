/*
 * Keeps a key-to-text table loaded from a text resource and looks strings up by key. The first use
 * loads "Language-de", and Load replaces the whole table. If the resource or a key is missing,
 * GetString returns the key itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringTable
{
	static 	Dictionary<string, string>				stringTable;

	static	StringTable()
	{
		stringTable = new Dictionary<string, string>();

		Load("Language-de");
	}

	public static	void	Load(string resource)
	{
		stringTable.Clear();
		
		TextAsset asset = Resources.Load(resource, typeof(TextAsset)) as TextAsset;
		
		if (asset != null)
		{
			ByteReader reader = new ByteReader(asset);
            	
			stringTable = reader.ReadDictionary();
		}
	}
	
	public static	string	GetString(string key)
	{
		string value = key;
		
		if (!stringTable.TryGetValue(key, out value))
		{
			value = key;
		}
		
		return	value;
	}
}
