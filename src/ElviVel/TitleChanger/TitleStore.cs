using System.IO;
using Newtonsoft.Json;

namespace ElviVel.TitleChanger
{
    /// <summary>
    /// Keeps the title changer's settings as JSON in a file of the given folder.
    /// </summary>
    internal class TitleStore
    {
        private readonly string filePath;

        public TitleStore(string folderPath)
        {
            filePath = folderPath + "TitleSettings.json";
        }

        /// <summary>
        /// Reads the file on every call, so a save made through another store is seen. Null when
        /// nothing has been saved.
        /// </summary>
        public TitleInfo GetSettings()
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<TitleInfo>(File.ReadAllText(filePath));
        }

        /// <summary>
        /// Replaces the whole saved record with info.
        /// </summary>
        public void SaveSettings(TitleInfo info)
        {
            File.WriteAllText(filePath, JsonConvert.SerializeObject(info));
        }
    }
}
