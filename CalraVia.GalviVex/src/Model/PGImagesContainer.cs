using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace CalraVia.GalviVex.Model
{
    /// <summary>
    /// The images of a configuration, copied into a folder of the component's own under the base
    /// path, by id; the folder goes with Dispose.
    /// </summary>
    internal class PGImagesContainer
    {
        private readonly string _basePath;
        private readonly string _folder;
        private readonly Dictionary<string, string> _images = new Dictionary<string, string>();

        internal PGImagesContainer(string folderName, string basePath)
        {
            _basePath = basePath;
            _folder = Path.Combine(basePath, folderName);
            Directory.CreateDirectory(_folder);
        }

        /// <summary>
        /// Copies basePath/path/name into the folder as the image id; an image whose file is
        /// missing is left out.
        /// </summary>
        internal void AddImage(string id, string path, string name)
        {
            string source = Path.Combine(_basePath, path, name);
            if (!File.Exists(source))
            {
                return;
            }
            string copy = Path.Combine(_folder, id + Path.GetExtension(name));
            File.Copy(source, copy, true);
            _images[id] = copy;
        }

        /// <summary>
        /// A copy of the image with the id (the file stays free to go), or null.
        /// </summary>
        internal Image GetImage(string id)
        {
            string path;
            if (id == null || !_images.TryGetValue(id, out path))
            {
                return null;
            }
            using (Image image = Image.FromFile(path))
            {
                return new Bitmap(image);
            }
        }

        internal void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }
    }
}
