/*
 * Saves and loads raw byte arrays as files in a subfolder of the app's personal folder, "temp" by
 * default. Both methods build the same path, so a name saved under a given location must be read
 * back with that location, for example <Personal>/temp/p.jpg.
 */
using DalvaRio.Infra;
using System;
using System.IO;

namespace DalvaRio.Droid.Services
{

    public class SaveImageService : ISaveImageService
    {

        public byte[] GetPicture(string name, string location = "temp")
        {
            string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            documentsPath = Path.Combine(documentsPath, location);
            string filePath = Path.Combine(documentsPath, name);

            // FileMode.Open throws when the file or its folder is missing; otherwise the whole
            // file is copied into memory and returned.
            using (var fileStream = new FileStream(filePath, FileMode.Open))
            {
                using (var memory = new MemoryStream())
                {
                    fileStream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
        }

        public void SavePicture(string name, byte[] data, string location = "temp")
        {
            string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            documentsPath = Path.Combine(documentsPath, location);
            Directory.CreateDirectory(documentsPath);
            string filePath = Path.Combine(documentsPath, name);

            // FileMode.Create truncates an existing file, so saving under a name already in use
            // overwrites it.
            using (FileStream stream = new FileStream(filePath, FileMode.Create))
            {
                stream.Write(data, 0, data.Length);
            };
        }
    }
}
