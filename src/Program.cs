/*
 * Main runs everything in one fixed order. The config supplies the log path, the merge list, the
 * language file and the target language. The tables are built and written under the startup path,
 * and only then is the language lookup read and printed. A missing config file or malformed JSON
 * throws and ends the run.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RisingWorld.Data;
using RisingWorld.StreamingAssets;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;


static class Program
{
	/// <summary>
	/// Reads setup\config.json beside the exe, writes the wiki tables of the log's commands and
	/// prints the lookup of the language file.
	/// </summary>
	[STAThread]
	static void Main()
	{
		string sStartupPath = Application.StartupPath;
		JObject config = JObject.Parse(File.ReadAllText(sStartupPath + "\\setup\\config.json"));
		// The tables are written into this folder, so it is made before the call. CreateDirectory
		// does nothing if the folder is already there.
		Directory.CreateDirectory(sStartupPath + "\\output\\Konsolenbefehle");

		LogFileParser logFileParser = new LogFileParser();
		List<GameCommandCls> commandList_FromLogFile = logFileParser.ParseFile((string)config["LogFile"]);
		List<GameCommandCls> gameCommandList_ToMerge = JsonConvert.DeserializeObject<List<GameCommandCls>>(File.ReadAllText((string)config["MergeFile"]));
		logFileParser.Generate_AllWikiTables(commandList_FromLogFile, gameCommandList_ToMerge, sStartupPath);

		Languages_Cls languages = new Languages_Cls((string)config["LanguageFile"], (string)config["TargetLanguage"]);
		// LangDictionary is only filled by this call, so it must run before the loop.
		languages.Read_LanguageFile();
		foreach (KeyValuePair<string, string> item in languages.LangDictionary)
		{
			Console.WriteLine(item.Key + " = " + item.Value);
		}
	}
}
