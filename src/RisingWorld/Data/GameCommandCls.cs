namespace RisingWorld.Data
{
    /// <summary>
    /// One console command: read from the game's log, merged with the German text and group, and
    /// written into the wiki tables and commandList_Merged.json.
    /// </summary>
    public class GameCommandCls
    {
        public string Befehl { get; set; }
        public string Parameter { get; set; }
        public string Description { get; set; }
        public string Beschreibung { get; set; }
        public string Gruppe { get; set; }
    }
}
