using System;
using System.IO;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Reads and writes text files in a folder of the app's persistent data path.
    /// </summary>
    public static class FileManager
    {
        /// <summary>
        /// Returns the file's text, or an empty string with succeeded false when it can't be read.
        /// </summary>
        public static string ReadFile(string folderPath, string fileName, out bool succeeded)
        {
            succeeded = false;
            try
            {
                string path = Path.Combine(Application.persistentDataPath, folderPath, fileName);
                if (!File.Exists(path))
                {
                    return string.Empty;
                }

                string text = File.ReadAllText(path);
                succeeded = true;
                return text;
            }
            catch (Exception exception)
            {
                Debug.LogError($"Can't read {folderPath}/{fileName}: {exception.Message}");
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes the text, creating the folder when it is missing; succeeded is false on failure.
        /// </summary>
        public static void WriteFile(string folderPath, string fileName, string text, out bool succeeded)
        {
            succeeded = false;
            try
            {
                string folder = Path.Combine(Application.persistentDataPath, folderPath);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, fileName), text);
                succeeded = true;
            }
            catch (Exception exception)
            {
                Debug.LogError($"Can't write {folderPath}/{fileName}: {exception.Message}");
            }
        }
    }
}
