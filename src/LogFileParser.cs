/*
 * Reads a game console log and turns each command line after a marker line into a GameCommandCls,
 * sorted by name. It strips color and noparse tags from the parameter and description text. The
 * three-argument Generate_AllWikiTables merges that list with a second list by case-insensitive
 * name, copying Beschreibung and Gruppe into the log items and dropping repeated names. It then
 * hands the result to the two-argument overload. That overload writes one MediaWiki table for
 * every command and one per group, with commands that have no group going into "Sonstige". File
 * writes in the generation methods are not caught, so the output directory must already exist.
 */
using Newtonsoft.Json;
using RisingWorld.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;


public class LogFileParser
{
	public List<GameCommandCls> ParseFile(string filePath)
	{
		List<GameCommandCls> list = new List<GameCommandCls>();
		try
		{
			using (StreamReader streamReader = new StreamReader(filePath))
			{
				// Every line up to and including the marker line is skipped, and a repeated marker
				// line just keeps the flag set.
				bool allCommandsFound = false;
				// Group 1 is an alphanumeric command name, and group 4 is everything from "//" to
				// the end of the line. Because ".*?" may stretch to a later ">", group 2 can grow
				// to span several tags so that the rest of the line still matches.
				Regex regex = new Regex("^Console:\\s*([a-zA-Z0-9]+)\\s*(<color=.*?>)?\\s*(<color=.*?>)?\\s*(//.*)?$");
				string line;
				while ((line = streamReader.ReadLine()) != null)
				{
					if (line.Contains("=========== ALL COMMANDS ==========="))
					{
						allCommandsFound = true;
					}
					else
					{
						if (!allCommandsFound)
						{
							continue;
						}
						Match match = regex.Match(line);
						if (!match.Success)
						{
							continue;
						}
						string befehl = match.Groups[1].Value;
						string parameter = match.Groups[2].Value;
						if (!string.IsNullOrWhiteSpace(parameter))
						{
							// Only the first "<color=#...>" opening tag is removed. For example,
							// "<color=#fff><noparse><name></noparse></color>" ends up as "<name>"
							// after the steps below.
							parameter = Regex.Replace(parameter, "<color=#.*?>", "").Trim();
						}
						else
						{
							parameter = "-";
						}
						// A parameter made only of a color tag becomes empty after the replace and
						// trim, so it gets the "-" placeholder here as well.
						if (string.IsNullOrWhiteSpace(parameter))
						{
							parameter = "-";
						}
						if (parameter.EndsWith("</color>"))
						{
							// Replace removes every "</color>" in the text, not only the trailing
							// one.
							parameter = parameter.Replace("</color>", "").Trim();
						}
						if (parameter.Contains("noparse"))
						{
							parameter = parameter.Replace("<noparse>", "");
							parameter = parameter.Replace("</noparse>", "").Trim();
						}
						//Description feld
						string description = match.Groups[4].Value;
						// Every "//" in the text is removed, not only the leading comment marker.
						description = (!string.IsNullOrWhiteSpace(description)) ? description.Replace("//", "").Trim() : "";
						if (description.EndsWith("</color>"))
						{
							description = description.Replace("</color>", "").Trim();
						}

						if (description.Contains("noparse"))
						{
							description = description.Replace("<noparse>", "");
							description = description.Replace("</noparse>", "").Trim();
						}
						// Beschreibung starts as the literal "DE" and Gruppe starts empty, and
						// both are overwritten when a merge entry is found.
						GameCommandCls item = new GameCommandCls
						{
							Befehl = befehl,
							Parameter = parameter,
							Description = description, //RIWO Org text
							Beschreibung = "DE",
							Gruppe = ""
						};
						list.Add(item);
					}
				}
			}
			// Sorting uses the current culture's compare; the list is returned
			// sorted by command name, and on any read error the commands collected so far are
			// returned unsorted.
			list = (from cmd in list
					orderby cmd.Befehl
					select cmd).ToList();
		}
		catch (Exception ex)
		{
			Console.WriteLine("Fehler beim Lesen der Datei: " + ex.Message);
		}
		return list;
	}

	/// <summary>
	/// Scans linearly and returns the first item whose Befehl matches ignoring case, or null when
	/// nothing matches. A null Befehl in the list throws.
	/// </summary>
	public GameCommandCls Get_ElementByCommandName(List<GameCommandCls> commandList_FromLogFile, string Konsolenbefehl)
	{
		foreach (GameCommandCls item in commandList_FromLogFile)
		{
			if (item.Befehl.Equals(Konsolenbefehl, StringComparison.OrdinalIgnoreCase))
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns false only for null lists or an empty path, and otherwise returns true. The log
	/// items are modified in place, so the caller's list objects change too.
	/// </summary>
	public bool Generate_AllWikiTables(List<GameCommandCls> commandList_FromLogFile, List<GameCommandCls> gameCommandList_ToMerge, string sStartupPath)
	{
		if (commandList_FromLogFile == null || gameCommandList_ToMerge == null)
		{
			//ERRO
			return false;
		}
		if (string.IsNullOrEmpty(sStartupPath))
		{
			//ERRO
			return false;
		}
		//######################

		//### Suche nach den DE Texten für den entsprechenden Befehl
		List<GameCommandCls> mergedList = new List<GameCommandCls>();
		List<string> handledCommands = new List<string>();
		foreach (GameCommandCls item in commandList_FromLogFile)
		{
			string ConsoleCommand = item.Befehl;
			// This check is case-sensitive, so names that differ only in case are both kept, while
			// exact repeats after the first are dropped.
			if (!handledCommands.Contains(ConsoleCommand))
			{
				GameCommandCls mergeCommand = Get_ElementByCommandName(gameCommandList_ToMerge, ConsoleCommand);
				if (mergeCommand != null)
				{
					// Inserts a line break before a parenthesised part that follows "> " with one
					// to three spaces, for example "<name> (opt)" becomes "<name> <br/>(opt)".
					if (item.Parameter.Contains("> ") && item.Parameter.Contains(" (") && item.Parameter.Contains(")"))
					{
						item.Parameter = item.Parameter.Replace("> (", "> <br/>(");
						item.Parameter = item.Parameter.Replace(">  (", "> <br/>(");
						item.Parameter = item.Parameter.Replace(">   (", "> <br/>(");
					}

					item.Beschreibung = mergeCommand.Beschreibung;
					item.Gruppe = mergeCommand.Gruppe;
					// Text from the log takes precedence, and the merge file's Description is used
					// only when the log gave none.
					if (string.IsNullOrEmpty(item.Description))//RIWO Org text
					{
						//No RIWO text from  Log file, fallback
						//Use original RIWO text from external json merge file
						item.Description = mergeCommand.Description;
					}
				}
				handledCommands.Add(ConsoleCommand);
				mergedList.Add(item);
			}
		}
		//######################


		Generate_AllWikiTables(mergedList, sStartupPath);
		return true;
	}

	public bool Generate_AllWikiTables(List<GameCommandCls> commandList, string sStartupPath)
	{
		if (string.IsNullOrEmpty(sStartupPath))
		{
			//ERRO
			return false;
		}
		// The table of all commands is written before the group tables.
		Generate_WikiTable(commandList, "Alle", sStartupPath);
		Dictionary<string, List<GameCommandCls>> commandsByGroup = new Dictionary<string, List<GameCommandCls>>();
		foreach (GameCommandCls command in commandList)
		{
			if (string.IsNullOrEmpty(command.Gruppe))
			{
				if (!commandsByGroup.ContainsKey("Sonstige"))
				{
					commandsByGroup["Sonstige"] = new List<GameCommandCls>();
				}
				commandsByGroup["Sonstige"].Add(command);
			}
			else
			{
				// A Gruppe of "Admin, Chat" places the command in both tables. A Gruppe made only
				// of commas yields no names, so that command appears in no group table.
				string[] groupNames = command.Gruppe.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

				foreach (string group in groupNames)
				{
					string groupName = group.Trim();
					if (!commandsByGroup.ContainsKey(groupName))
					{
						commandsByGroup[groupName] = new List<GameCommandCls>();
					}
					commandsByGroup[groupName].Add(command);
				}
			}
		}
		foreach (KeyValuePair<string, List<GameCommandCls>> item in commandsByGroup)
		{
			Generate_WikiTable(item.Value, item.Key, sStartupPath);
		}
		return true;
	}
	/// <summary>
	/// Writes the table file of one group and returns the markup, or "" without writing when the list
	/// is empty.
	/// </summary>
	private string Generate_WikiTable(List<GameCommandCls> commandList, string sGruppenName, string sStartupPath)
	{
		string result = "";
		if (commandList == null || commandList.Count == 0)
		{
			//Nodata
			return "";
		}
		string sTabellenName = "Konsolenbefehle " + sGruppenName;
		string sSortable = " sortable";
		string sCollapsible = " mw-collapsible";
		string sStyle = " style=\"margin-left:1px;\" ";
		string sCaption = "";
		// sCaption is always empty here, so the collapsible class is dropped and the caption block
		// below is skipped.
		if (string.IsNullOrEmpty(sCaption))
		{
			sCollapsible = "";
		}
		result = result + "{| class=\"wikitable" + sSortable + sCollapsible + "\" ";
		result += sStyle;
		result += "\r\n";
		if (!string.IsNullOrEmpty(sCaption))
		{
			result = result + "|+ " + sCaption + " \r\n";
			result += "|-";
			result += "\r\n";
		}

		result += "! Befehl \r\n";//command
		result += "! Parameter \r\n";//Argument
		// "!!" puts two header cells on one line, giving four columns that match the four cells
		// written per row.
		result += "! Beschreibung !! Description<br/>(orginal) \r\n";
		
		foreach (GameCommandCls command in commandList)
		{
			result += "|-";
			result += "\r\n";
			result = result + "|  " + command.Befehl + " \r\n";
			result = result + "|  " + command.Parameter + " \r\n";
			result = result + "|  " + command.Beschreibung + " \r\n";//DE first
			result = result + "|  " + command.Description + " \r\n";//EN RIWO Org.
		}
		result += "|} ";
		result += "\r\n";
		// CreateText replaces any existing file, and it throws if the output folder is missing.
		string tablePath = $"{sStartupPath}\\output\\Konsolenbefehle\\{sTabellenName} - MediaWiki.txt";
		using (StreamWriter streamWriter = File.CreateText(tablePath))
		{
			streamWriter.Write(result);
		}
		//######
		//CONVERT ALL AS JSON
		//
		if ((sGruppenName == "Alle") && (commandList.Count >= 90))
		{
			string jsonPath = $"{sStartupPath}\\output\\Konsolenbefehle\\commandList_Merged.json";
			string serializedJson = JsonConvert.SerializeObject(commandList, Formatting.Indented);
			using (StreamWriter streamWriter = File.CreateText(jsonPath))
			{
				streamWriter.Write(serializedJson);
			}
		}
		return result;

	}
}
