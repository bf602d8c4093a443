/*
 * Tests for the lookup. Each test writes a JSON fixture to a temp file, then has Languages_Cls
 * read it for a chosen language.
 */
using RisingWorld.StreamingAssets;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class Languages_ClsTests
{
	/// <summary>
	/// Json.NET accepts the single-quoted names and strings. That keeps the fixture readable inside
	/// a verbatim string.
	/// </summary>
	private const string LanguageJson = @"{
  'npc': { 'bear': { 'name': 'Bär' } },
  'blockid': { 'block': { 'category': { 'stone': 'Stein' } } },
  'clothing': { 'hat': { 'name': 'Hut' } },
  'color': { 'red': 'Rot' },
  'construction': { 'wall': { 'name': 'Wand' }, 'category': { 'roofs': 'Dächer' } },
  'crafting': { 'category': { 'tools': 'Werkzeuge' }, 'subcategory': { 'axes': 'Äxte' } },
  'item': { 'bear': { 'name': 'Bärenfell' } },
  'object': {}, 'permissions': {},
  'ui': { 'journal': { 'screen': { 'contentcontainer': { 'journal': { 'title': 'Tagebuch', 'page_resources': {} } } } } }
}";

	/// <summary>
	/// Languages_Cls takes a path, not JSON text, so the fixture goes through a temp file first.
	/// </summary>
	private static Dictionary<string, string> Read(string json, string language)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, json);
		Languages_Cls languages = new Languages_Cls(file, language);
		languages.Read_LanguageFile();
		return languages.LangDictionary;
	}

	[Fact]
	public void Read_LanguageFile_BuildsTheLookup()
	{
		Dictionary<string, string> lookup = Read(LanguageJson, "de");

		Assert.Equal("Bär", lookup["bear"]);
		Assert.Equal("Stein", lookup["stone"]);
		Assert.Equal("Rot", lookup["red"]);
		Assert.Equal("Dächer", lookup["roofs"]);
		Assert.Equal("Tagebuch", lookup["title"]);
		// Neither "Wood" nor "mwtTable" is in the fixture, so the lookup adds these keys itself.
		// Its value depends on the language: "Tabelle" for "de" here, "Table" for "fr" below.
		Assert.Equal("Holz", lookup["Wood"]);
		Assert.Equal("Tabelle", lookup["mwtTable"]);

		Assert.Equal("Table", Read(LanguageJson, "fr")["mwtTable"]);
	}

	[Fact]
	public void Read_LanguageFile_ColorKeyHeldEarlier_KeepsTheEarlierValue()
	{
		// Renaming the color key to "bear" clashes with the npc entry. The first value stays, and
		// reading goes on to the ui title.
		Dictionary<string, string> lookup = Read(LanguageJson.Replace("'red'", "'bear'"), "en");

		Assert.Equal("Bär", lookup["bear"]);
		Assert.Equal("Tagebuch", lookup["title"]);
	}

	[Fact]
	public void Read_LanguageFile_NoFileNamed_LeavesTheLookupEmpty()
	{
		// An empty path gives an empty lookup rather than an exception.
		Languages_Cls languages = new Languages_Cls("", "de");
		languages.Read_LanguageFile();

		Assert.Empty(languages.LangDictionary);
	}
}
