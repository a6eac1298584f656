using System.Collections.Generic;

// One parsed source file: its path, the JSON node list that the viewers load, and the lists the
// parser fills while it works on the file.
public class FileObject
{
	public string FilePath;
	public string ShortFileName;
	public string cacheFilePath = "";
	public List<string> includes = new List<string>();
	public List<ClassMethodObject> methods = new List<ClassMethodObject>();
	public List<ClassMethodObject> classVariables = new List<ClassMethodObject>();
	public List<ObjectBranch> roots = new List<ObjectBranch>();
	// The number of nodes in methods when the JSON was stored.
	public int JsonNodes;

	string jsonData;

	public FileObject(string filePath)
	{
		FilePath = filePath;
	}

	public void SetJSONData(string data)
	{
		jsonData = data;
	}

	public string json()
	{
		return jsonData;
	}

	// The parser hands on the cleaned source text; nothing reads it back.
	public void SetCleansedFileData(string data)
	{
	}
}
