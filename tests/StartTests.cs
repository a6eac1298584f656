using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : Fresh
{
	[Fact]
	public void StartShowsTheRegistrationScreenWithNoStoredKey()
	{
		Load(0);
		Registration reg = Object.FindObjectOfType<Registration>();
		Assert.True(reg.RegistrationScreen.activeInHierarchy);
		Assert.False(reg.MainMenu.activeInHierarchy);
		Assert.Equal("No Key Found...", reg.ProgressText.text);
		Assert.Contains("RegistrationScreen", EngineHost.Dump());
	}

	[Fact]
	public void Scene1ShowsTheTreeOfAParsedFile()
	{
		string path = Write("Shapes.cs", "class Square\n{\n\tint side;\n\tint Area()\n\t{\n\t\treturn side * side;\n\t}\n}\n");
		Load(1);
		MicroscopeParserInternal parser = Object.FindObjectOfType<MicroscopeParserInternal>();
		parser.sourceInputField.text = path;
		parser.StartParsing();
		EngineHost.RunFrames(3);
		Node[] nodes = Object.FindObjectsOfType<Node>();
		Assert.Contains(nodes, n => n.cmo.contents.Contains("Area"));
		Assert.Contains(nodes, n => n.cmo.parentID == -1);
	}
}
