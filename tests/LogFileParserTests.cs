/*
 * Tests for the parser and the wiki writer. Each test writes a log with a marker line into its own
 * temp folder, parses it, and checks the lists or the table files under output\Konsolenbefehle.
 */
using Newtonsoft.Json;
using RisingWorld.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class LogFileParserTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so every test gets a fresh random folder.
	/// </summary>
	private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

	private List<GameCommandCls> ParseLog(params string[] commandLines)
	{
		string log = Path.Combine(dir, "Player.log");
		// The command line placed before the marker must not be parsed, so only the lines after it
		// count.
		File.WriteAllLines(log, new[] { "Console: before <color=#fff><x></color> // ignored", "=========== ALL COMMANDS ===========" }.Concat(commandLines));
		return new LogFileParser().ParseFile(log);
	}

	private string Table(string gruppe)
	{
		return File.ReadAllText(Path.Combine(dir, "output", "Konsolenbefehle", "Konsolenbefehle " + gruppe + " - MediaWiki.txt"));
	}

	[Fact]
	public void ParseFile_TakesCommandsAfterTheMarker_Sorted()
	{
		List<GameCommandCls> list = ParseLog(
			"Console: say <color=#ffffff><noparse><text></noparse></color> // Sends a message",
			"not a command",
			"Console: help");

		// "not a command" lacks the "Console:" prefix and is dropped. The rest come out sorted by
		// Befehl.
		Assert.Equal(new[] { "help", "say" }, list.Select(c => c.Befehl));
		// A command with no parameter gets "-", and one with no "//" gets an empty description.
		Assert.Equal("-", list[0].Parameter);
		Assert.Equal("", list[0].Description);
		// The color and noparse tags are stripped, so only the placeholder text is left.
		Assert.Equal("<text>", list[1].Parameter);
		Assert.Equal("Sends a message", list[1].Description);
	}

	[Fact]
	public void Generate_AllWikiTables_MergesAndWritesOneTablePerGroup()
	{
		Directory.CreateDirectory(Path.Combine(dir, "output", "Konsolenbefehle"));
		List<GameCommandCls> fromLog = ParseLog(
			"Console: give <color=#00ff00><item> (amount optional)</color> // Gives an item",
			"Console: kick <color=#ff0000><player></color>",
			"Console: quit");
		List<GameCommandCls> toMerge = JsonConvert.DeserializeObject<List<GameCommandCls>>(
			"[{ 'Befehl': 'GIVE', 'Description': 'not used', 'Beschreibung': 'Gibt', 'Gruppe': 'Admin, Items' }," +
			" { 'Befehl': 'kick', 'Description': 'Kicks', 'Beschreibung': 'Wirft raus', 'Gruppe': 'Admin' }]");

		// "GIVE" matches "give", so matching ignores case. The German text always comes from the
		// merge list. The English text from the log wins ("not used" is dropped), and the merge
		// entry's text is used only when the log has none, as with kick.
		Assert.True(new LogFileParser().Generate_AllWikiTables(fromLog, toMerge, dir));

		string alle = Table("Alle");
		// Each cell is written as "|  value \r\n". A parenthesised note in the parameter goes onto
		// its own line after "<br/>".
		Assert.Contains("|  <item> <br/>(amount optional) \r\n|  Gibt \r\n|  Gives an item \r\n", alle);
		Assert.Contains("|  kick \r\n|  <player> \r\n|  Wirft raus \r\n|  Kicks \r\n", alle);
		// "Admin, Items" is split into two groups. Commands with no group go to "Sonstige", and
		// every command goes to "Alle".
		Assert.Contains("|  give ", Table("Items"));
		Assert.Contains("|  kick ", Table("Admin"));
		Assert.Contains("|  give ", Table("Admin"));
		Assert.Contains("|  quit ", Table("Sonstige"));
		Assert.False(File.Exists(Path.Combine(dir, "output", "Konsolenbefehle", "commandList_Merged.json")));

		// With 90 logged commands the merged list is written as JSON and holds all 90. With the
		// three commands above it was not written.
		fromLog = ParseLog(Enumerable.Range(0, 90).Select(i => "Console: cmd" + i).ToArray());
		new LogFileParser().Generate_AllWikiTables(fromLog, toMerge, dir);
		string json = File.ReadAllText(Path.Combine(dir, "output", "Konsolenbefehle", "commandList_Merged.json"));
		Assert.Equal(90, JsonConvert.DeserializeObject<List<GameCommandCls>>(json).Count);
	}

	[Fact]
	public void Generate_AllWikiTables_EitherListNull_ReturnsFalseAndWritesNothing()
	{
		Directory.CreateDirectory(Path.Combine(dir, "output", "Konsolenbefehle"));
		List<GameCommandCls> list = new List<GameCommandCls> { new GameCommandCls { Befehl = "help", Parameter = "-" } };

		// A null list on either side returns false before any table file is made.
		Assert.False(new LogFileParser().Generate_AllWikiTables(null, list, dir));
		Assert.False(new LogFileParser().Generate_AllWikiTables(list, null, dir));
		Assert.Empty(Directory.GetFiles(Path.Combine(dir, "output", "Konsolenbefehle")));
	}
}
