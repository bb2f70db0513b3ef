using Newtonsoft.Json;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// Base of the data objects that keep player progress. The progress lives in record, which is
    /// not part of Data.bytes; SaveContext stores it as JSON in PlayerPrefs under key and
    /// LoadContext reads it back (a fresh record when nothing is stored yet).
    /// </summary>
    public abstract class DataContext<TRecord> where TRecord : new()
    {
        public string key;

        [JsonIgnore]
        public TRecord record = new TRecord();

        public void SaveContext()
        {
            PlayerPrefs.SetString(key, JsonConvert.SerializeObject(record));
            PlayerPrefs.Save();
        }

        public void LoadContext()
        {
            if (PlayerPrefs.HasKey(key))
                record = JsonConvert.DeserializeObject<TRecord>(PlayerPrefs.GetString(key));
            else
                record = new TRecord();
        }
    }
}
