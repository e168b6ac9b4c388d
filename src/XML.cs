/// <summary>
/// Writes any class as XML into a numbered save file under the persistent data path and reads it
/// back. Saving also records the robot count and the file path in PlayerPrefs. Loading is possible
/// by number or by name. Every read goes through an XmlReader with DTDs prohibited and no resolver.
/// </summary>
public
static	class Xml<T>
where T : class
{
	public static void Serialize(T item, int count)
    {
        System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(typeof(T));
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        System.IO.TextWriter writer = new System.IO.StringWriter(sb);
        
        xml.Serialize(writer, item);
        
        UnityEngine.PlayerPrefs.SetInt("Number Robots", count);
        
        // The count is zero-padded to three digits, so count 7 becomes "save 007.rf".
        string path = UnityEngine.Application.persistentDataPath + "/save " + string.Format("{0:000}", count) + ".rf";
        
        using(System.IO.StreamWriter stream = new System.IO.StreamWriter(path))
        {
            stream.Write(sb.ToString());
            // The PlayerPrefs key uses the unpadded count, for example "/save 7", even though the
            // file name is padded.
            UnityEngine.PlayerPrefs.SetString("/save " + count, path);
        }
    }

    public static T Deserialize(int count)
    {
        System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(typeof(T));
        
		string text;
        // This path matches the one Serialize builds for the same count. There is no existence
        // check, so a missing file makes StreamReader throw.
        string path = UnityEngine.Application.persistentDataPath + "/save " + string.Format("{0:000}", count) + ".rf";
        
        using(System.IO.StreamReader stream = new System.IO.StreamReader(path))
        {
            text = stream.ReadToEnd();
        }

        System.IO.TextReader reader = new System.IO.StringReader(text);
		return (T)xml.Deserialize(CreateSafeReader(reader));
    }
    

	#region V8 additions
	public static T Deserialize(string name)
    {
        System.Xml.Serialization.XmlSerializer xml = 
				new System.Xml.Serialization.XmlSerializer(typeof(T));
		string text;
        // No separator is inserted before the name, so the name must begin with "/" to land inside
        // the folder.
        string path = UnityEngine.Application.persistentDataPath 
							+ name + ".rf";
		
		System.IO.FileInfo file = new System.IO.FileInfo(path);
		if(file.Exists)
		{
			using(System.IO.StreamReader stream = new System.IO.StreamReader(path))
	        {
	            text = stream.ReadToEnd();
	        }
		}
		else
		{
			UnityEngine.Debug.LogError("Robot file doesn't exist: " + path);
			// A missing file is logged and returns null instead of throwing, so callers must check
			// for null.
			return null;
		}
        System.IO.TextReader reader = new System.IO.StringReader(text);
		return (T)xml.Deserialize(CreateSafeReader(reader));
    }
	#endregion

	private static System.Xml.XmlReader CreateSafeReader(System.IO.TextReader reader)
	{
		System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
		// Any document that contains a DTD makes the read throw an XmlException.
		settings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
		// With no resolver set, external references are never fetched.
		settings.XmlResolver = null;
		return System.Xml.XmlReader.Create(reader, settings);
	}
}
