/*
 * Loads a language JSON file with Newtonsoft.Json and flattens chosen sections of it into a lookup
 * from key to display text. Read_LanguageFile parses the file into jsonLanguageObj and then calls
 * GetLanguageDictionary, which walks fixed token paths through SelectToken_List and fills
 * LangDictionary. Most entries come from each child's "name" field or its plain value, and a last
 * pass over every top-level section adds entries that have both a name and a desc. Because
 * addToDictionary skips keys already present, earlier sections win over later ones. A few
 * hard-coded words for the target language then fill gaps before the lookup is rebuilt in key
 * order.
 */
namespace RisingWorld.StreamingAssets
{
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Holds the state the methods share: the file path and language code set once in the
    /// constructor, the parsed JSON cached in jsonLanguageObj, and the resulting LangDictionary.
    /// </summary>
    internal class Languages_Cls
    {
        /// <summary>
        /// An empty path makes getLanguage_JsonObject return null without touching the disk.
        /// </summary>
        private string _jsonFileName = "";
        /// <summary>
        /// Public and replaced by a new, key-sorted instance at the end of GetLanguageDictionary.
        /// </summary>
        public Dictionary<string, string> LangDictionary = new Dictionary<string, string>();
        private string _targetLanguage = "";
        /// <summary>
        /// Filled by Read_LanguageFile, or lazily by SelectToken_List when it is still null.
        /// </summary>
        public JObject jsonLanguageObj = null;

        /// <summary>
        /// Only stores the arguments; no file is read until Read_LanguageFile or SelectToken_List
        /// runs.
        /// </summary>
        public Languages_Cls(string jsonFileName_ToRead, string currTargetLanguage)
        {
            _jsonFileName = jsonFileName_ToRead;
            _targetLanguage = currTargetLanguage;
        }

        public void Read_LanguageFile()
        {
            // Parses the file again on every call and replaces any cached object.
            jsonLanguageObj = this.getLanguage_JsonObject();

            // Only builds the lookup when a file was read and the lookup is empty, so a second call
            // re-reads the JSON but keeps the existing entries.
            if (jsonLanguageObj != null && (LangDictionary == null || LangDictionary.Count == 0))
            {
                GetLanguageDictionary();
            }
        }

        public JObject getLanguage_JsonObject()
        {
            if (!string.IsNullOrEmpty(_jsonFileName))
            {
                return this.getLanguage_JsonObject(_jsonFileName);
            }

            return null;
        }

        private JObject getLanguage_JsonObject(string jsonFileName)
        {
            JsonLoadSettings setting = new JsonLoadSettings();
            // With Replace, a property name repeated inside one JSON object keeps its last value,
            // so the names within any one section are unique.
            setting.DuplicatePropertyNameHandling = DuplicatePropertyNameHandling.Replace;
            JObject myJsonObj = null;

            // A missing file gives null instead of throwing, and Read_LanguageFile then builds no
            // lookup.
            if (!File.Exists(jsonFileName))
            {
                // Shows the user a German error dialog that points to the setup configuration,
                // then returns null.
                MessageBox.Show("Fehler !!! \r\n" + " in der " + "Datei " + "\\setup\\config.json " +
                  " ist NICHT alles richtig eingetragen " + " \r\n" + " Korrigiere die Einstellungen");
                return null;
            }


            // Reads the whole file and parses it in one go; JObject.Parse throws on malformed JSON
            // or a root that is not an object, and nothing here catches that.
            using (StreamReader r = new StreamReader(jsonFileName))
            {
                string json = r.ReadToEnd();
                myJsonObj = JObject.Parse(json, setting);
            }
            return myJsonObj;
        }

        public IList<JToken> SelectToken_List(string nodePath)
        {
            if (this.jsonLanguageObj == null)
            {
                this.jsonLanguageObj = this.getLanguage_JsonObject();
            }

            // Dots in nodePath step into nested objects, e.g. "crafting.category" reaches
            // root["crafting"]["category"]. With errorWhenNoMatch set to true, SelectToken throws
            // when the path matches nothing. The children of an object are its JProperty entries,
            // which every caller casts to JProperty.
            return this.jsonLanguageObj.SelectToken(nodePath, true).Children().ToList();
        }

        public Dictionary<string, string> GetLanguageDictionary()
        {
            this.LangDictionary.Clear();
            this.LangDictionary = new Dictionary<string, string>();
            // npc is read first into the fresh lookup, and its keys are unique within the section,
            // so plain Add cannot collide here. Each entry is expected to be an object with a
            // name, e.g. "cow": {"name": "Cow"} gives cow → Cow.
            IList<JToken> dicToken = this.SelectToken_List("npc");
            foreach (var item in dicToken)
            {
                JProperty keyValuePair = (JProperty)item;
                String keyvalue_Key = keyValuePair.Name;
                // First() on a JProperty yields its value, and ["name"] reads that field. This
                // loop has no try, so an exception here leaves GetLanguageDictionary.
                string name = item.First()["name"].ToString();
                LangDictionary.Add(keyvalue_Key, name);
            }

            // Here the value itself becomes the text: for a string value, ToString gives the bare
            // text, so "wood": "Wood" adds wood → Wood.
            dicToken = this.SelectToken_List("blockid.block.category");
            foreach (var item in dicToken)
            {
                JProperty keyValuePair = (JProperty)item;
                String key = keyValuePair.Name;
                string value = item.First().ToString();
                if (!LangDictionary.ContainsKey(key))
                {
                    LangDictionary.Add(key, value);
                }
            }

            dicToken = this.SelectToken_List("clothing");
            foreach (var item in dicToken)
            {
                // The try is per item, so an entry without a name field is written to debug output
                // and skipped while the rest of the section is still read.
                try
                {
                    JProperty keyValuePair = (JProperty)item;
                    String key = keyValuePair.Name;
                    string value = item.First()["name"].ToString();
                    if (!LangDictionary.ContainsKey(key))
                    {
                        LangDictionary.Add(key, value);
                    }
                }
                catch (Exception e)
                { System.Diagnostics.Debug.WriteLine(e.Message); }
            }

            dicToken = this.SelectToken_List("color");
            foreach (var item in dicToken)
            {
                JProperty keyValuePair = (JProperty)item;
                String keyValue_Key = keyValuePair.Name;
                string val = item.First().ToString();
                addToDictionary(keyValue_Key, val);
            }

            dicToken = this.SelectToken_List("construction");
            foreach (var item in dicToken)
            {
                JProperty keyValuePair = (JProperty)item;
                String keyValue_key = keyValuePair.Name;
                // Skips any key containing "category", such as the category sub-object, which is
                // read separately from construction.category below.
                if (!keyValue_key.Contains("category"))
                {
                    string keyValue_val = item.First()["name"].ToString();
                    if (!LangDictionary.ContainsKey(keyValue_key))
                    {
                        LangDictionary.Add(keyValue_key, keyValue_val);
                    }
                }
            }

            dicToken = this.SelectToken_List("construction.category");
            foreach (var item in dicToken)
            {
                JProperty keyValuePair = (JProperty)item;
                String key = keyValuePair.Name;
                string value = item.First().ToString();
                if (!LangDictionary.ContainsKey(key))
                {
                    LangDictionary.Add(key, value);
                }
            }

            dicToken = this.SelectToken_List("crafting.category");
            foreach (var item in dicToken)
            {
                JProperty keyValuePair = (JProperty)item;
                String key = keyValuePair.Name;
                string value = item.First().ToString();
                if (!LangDictionary.ContainsKey(key))
                {
                    LangDictionary.Add(key, value);
                }
            }

            dicToken = this.SelectToken_List("crafting.subcategory");
            foreach (var item in dicToken)
            {
                JProperty keyValuePair = (JProperty)item;
                String keyValue_Key = keyValuePair.Name;
                string val = item.First().ToString();
                if (!LangDictionary.ContainsKey(keyValue_Key))
                {
                    LangDictionary.Add(keyValue_Key, val);
                }
            }

            dicToken = this.SelectToken_List("item");
            foreach (var item in dicToken)
            {
                try
                {
                    JProperty keyValuePair = (JProperty)item;
                    String keyValue_Key = keyValuePair.Name;
                    string val = item.First()["name"].ToString();
                    if (!LangDictionary.ContainsKey(keyValue_Key))
                    {
                        LangDictionary.Add(keyValue_Key, val);
                    }
                }
                catch (Exception e)
                { System.Diagnostics.Debug.WriteLine(e.Message); }
            }

            dicToken = this.SelectToken_List("object");
            foreach (var item in dicToken)
            {
                try
                {
                    JProperty keyValuePair = (JProperty)item;
                    String key = keyValuePair.Name;
                    string value = item.First()["name"].ToString();
                    addToDictionary(key, value);
                }
                catch (Exception e)
                { System.Diagnostics.Debug.WriteLine(e.Message); }
            }

            dicToken = this.SelectToken_List("permissions");
            foreach (var item in dicToken)
            {
                try
                {
                    JProperty keyValuePair = (JProperty)item;
                    String key = keyValuePair.Name;
                    string value = item.First()["name"].ToString();
                    addToDictionary(key, value);
                }
                catch (Exception e)
                { System.Diagnostics.Debug.WriteLine(e.Message); }
            }

            dicToken = this.SelectToken_List("ui");
            foreach (var item in dicToken)
            {
                try
                {
                    JProperty keyValuePair = (JProperty)item;
                    String key = keyValuePair.Name;
                    string value = item.First()["name"].ToString();
                    addToDictionary(key, value);
                }
                catch (Exception e)
                { System.Diagnostics.Debug.WriteLine(e.Message); }
            }

            // Nested paths below reach deeper journal sections; only keys not yet in the lookup
            // are added.
            dicToken = this.SelectToken_List("ui.journal");
            foreach (var item in dicToken)
            {
                try
                {
                    JProperty keyValuePair = (JProperty)item;
                    String key = keyValuePair.Name;
                    string value = item.First()["name"].ToString();
                    addToDictionary(key, value);
                }
                catch (Exception e)
                { System.Diagnostics.Debug.WriteLine(e.Message); }
            }

            dicToken = this.SelectToken_List("ui.journal.screen.contentcontainer.journal");
            foreach (var item in dicToken)
            {
                try
                {
                    JProperty keyValuePair = (JProperty)item;
                    String key = keyValuePair.Name;
                    string value = item.First().ToString();
                    addToDictionary(key, value);
                }
                catch (Exception e)
                { System.Diagnostics.Debug.WriteLine(e.Message); }
            }

            foreach (var item in dicToken)
            {
                try
                {
                    JProperty keyValuePair = (JProperty)item;
                    String key = keyValuePair.Name;
                    string value = item.First()["name"].ToString();
                    addToDictionary(key, value);
                }
                catch (Exception e)
                { System.Diagnostics.Debug.WriteLine(e.Message); }
            }

            dicToken = this.SelectToken_List("ui.journal.screen.contentcontainer.journal.page_resources");
            foreach (var item in dicToken)
            {
                try
                {
                    JProperty keyValuePair = (JProperty)item;
                    String key = keyValuePair.Name;
                    string value = item.First().ToString();
                    addToDictionary(key, value);
                }
                catch (Exception e)
                { System.Diagnostics.Debug.WriteLine(e.Message); }
            }

            // An empty path selects the root itself, so its children are the top-level sections.
            // Each section name is reused as a path, and sections read earlier add nothing new for
            // keys that are already present. A section that throws is logged and the loop moves
            // on.
            dicToken = this.jsonLanguageObj.SelectToken("", true).Children().ToList();
            foreach (var item in dicToken)
            {
                try
                {
                    string node = ((JProperty)item).Name;
                    IList<JToken> tokenList = this.SelectToken_List(node);
                    addToDictionary(tokenList);
                }
                catch (Exception e) { System.Diagnostics.Debug.WriteLine(e.Message); }
            }

            // These run after all file sections, and addToDictionary keeps existing keys, so they
            // only fill keys the file lacked. If the file already maps Wood, "Holz" is not used.
            // ToLower lets "DE" match as well.
            if (this._targetLanguage.ToLower() == "de")
            {
                addToDictionary("mwtTable", "Tabelle");
                addToDictionary("name", "Name");
                addToDictionary("gender", "Geschlecht");
                addToDictionary("Animal", "Tier");
                addToDictionary("Female", "Weiblich");
                addToDictionary("female", "weiblich");
                addToDictionary("Male", "Männlich");
                addToDictionary("Metal", "Metall");
                addToDictionary("Wood", "Holz");
                addToDictionary("Attack", "Angriff");
                addToDictionary("Escape", "fliehen");
                addToDictionary("Ignore", "ignoriert");
                addToDictionary("Ground", "Boden");
                addToDictionary("Workbench", "Werkbank");
                addToDictionary("Resource", "Ressource");
                addToDictionary("Bait", "Köder");
                addToDictionary("Ammo", "Munition");
            }

            else if(this._targetLanguage.ToLower() == "en")
            {
                addToDictionary("mwtTable", "Table");
            }

            else if (this._targetLanguage.ToLower() == "pl")
            {
                addToDictionary("mwtTable", "Tabela");
            }

            else
            {
                // Any other language code falls back to the English table word.
                addToDictionary("mwtTable", "Table");
            }

            // Builds a new dictionary from the entries ordered by key with the default string
            // comparer, assigns it to the field and returns it.
            this.LangDictionary = (from obj in this.LangDictionary
                                   orderby obj.Key
                                   select obj).ToDictionary(obj => obj.Key, obj => obj.Value);
            return this.LangDictionary;
        }

        /// <summary>
        /// Adds an entry only when both name and desc are non-empty. A value that is not an object,
        /// or that lacks either field, throws inside the try and is logged and skipped.
        /// </summary>
        private void addToDictionary(IList<JToken> tokenListToAdd)
        {
            foreach (var item in tokenListToAdd)
            {
                try
                {
                    JProperty keyValuePair = (JProperty)item;
                    String key = keyValuePair.Name;
                    string name = item.First()["name"].ToString();
                    string desc = item.First()["desc"].ToString();
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(desc))
                    {
                        addToDictionary(key, name);
                    }
                }
                catch (Exception e)
                { System.Diagnostics.Debug.WriteLine(e.Message); }
            }
        }

        /// <summary>
        /// First value wins: a key already in the lookup keeps its earlier text, and the call does
        /// nothing.
        /// </summary>
        private void addToDictionary(string strEnglish_Key, string strDeutsch_Value)
        {
            if (!LangDictionary.ContainsKey(strEnglish_Key))
            {
                LangDictionary.Add(strEnglish_Key, strDeutsch_Value);
            }

        }
    }
}
