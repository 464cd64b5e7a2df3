// Stand-in for the device: a home-automation web server reached over USB or Ethernet, kept in a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace CalraVia.Stubs.Device
{
    /// <summary>
    /// The device in the folder that the environment variable CALRAVIA_DEVICE_DIR names:
    ///   device.xml   &lt;device link="USB|ETH"&gt; identity elements (id, code, mac, hwVersion,
    ///                fwVersion, ...) and &lt;account user="" pwd=""/&gt; file-transfer accounts
    ///   firmware\    the firmware image
    ///   files\       the files sent to the device: the configuration at the root, extras in
    ///                sub-folders named by their device folder (e.g. files\6)
    /// Files move only after a login with one of the device's accounts.
    /// </summary>
    public class Device
    {
        public const string Setting = "CALRAVIA_DEVICE_DIR";

        private readonly string _folder;
        private readonly XmlDocument _xml = new XmlDocument();
        private bool _loggedIn;

        private Device(string folder)
        {
            _folder = folder;
            _xml.Load(IdentityFile);
        }

        private string IdentityFile
        {
            get { return Path.Combine(_folder, "device.xml"); }
        }

        /// <summary>
        /// The device at the place the setting names; null when nothing answers there.
        /// </summary>
        public static Device Find()
        {
            string folder = Environment.GetEnvironmentVariable(Setting);
            if (string.IsNullOrEmpty(folder) || !File.Exists(Path.Combine(folder, "device.xml")))
            {
                return null;
            }
            return new Device(folder);
        }

        /// <summary>How the device is connected: "USB" or "ETH".</summary>
        public string Link
        {
            get { return _xml.DocumentElement.GetAttribute("link"); }
        }

        /// <summary>An identity value ("" when the device has none).</summary>
        public string this[string key]
        {
            get
            {
                XmlNode node = _xml.DocumentElement.SelectSingleNode(key);
                return node == null ? string.Empty : node.InnerText;
            }
        }

        public Dictionary<string, string> Identity
        {
            get
            {
                Dictionary<string, string> identity = new Dictionary<string, string>();
                foreach (XmlElement element in _xml.DocumentElement.SelectNodes("*[not(self::account)]"))
                {
                    identity[element.Name] = element.InnerText;
                }
                return identity;
            }
        }

        public void Set(string key, string value)
        {
            XmlNode node = _xml.DocumentElement.SelectSingleNode(key) ?? _xml.DocumentElement.AppendChild(_xml.CreateElement(key));
            node.InnerText = value;
            _xml.Save(IdentityFile);
        }

        public void Login(string user, string pwd)
        {
            foreach (XmlElement account in _xml.DocumentElement.SelectNodes("account"))
            {
                if (account.GetAttribute("user") == user && account.GetAttribute("pwd") == pwd)
                {
                    _loggedIn = true;
                    return;
                }
            }
            throw new UnauthorizedAccessException("The device refused the login of " + user + ".");
        }

        /// <summary>The names of the files in the device folder dir ("" for the root).</summary>
        public List<string> Files(string dir)
        {
            List<string> names = new List<string>();
            string folder = FilesFolder(dir);
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    names.Add(Path.GetFileName(file));
                }
            }
            return names;
        }

        /// <summary>Stores the file in the device folder dir, replacing one of the same name.</summary>
        public void Put(string dir, string file)
        {
            string folder = FilesFolder(dir);
            Directory.CreateDirectory(folder);
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
        }

        /// <summary>Copies the device's file dir\name into targetFolder.</summary>
        public void Get(string dir, string name, string targetFolder)
        {
            string file = Path.Combine(FilesFolder(dir), name);
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("The device holds no " + name + ".");
            }
            Directory.CreateDirectory(targetFolder);
            File.Copy(file, Path.Combine(targetFolder, name), true);
        }

        /// <summary>Replaces the firmware image and version; the device restarts on it.</summary>
        public void UpdateFirmware(string imageFile, string version)
        {
            string folder = Path.Combine(_folder, "firmware");
            CheckLogin();
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            Directory.CreateDirectory(folder);
            File.Copy(imageFile, Path.Combine(folder, Path.GetFileName(imageFile)));
            Set("fwVersion", version);
        }

        private string FilesFolder(string dir)
        {
            CheckLogin();
            return Path.Combine(_folder, "files", dir ?? string.Empty);
        }

        private void CheckLogin()
        {
            if (!_loggedIn)
            {
                throw new UnauthorizedAccessException("The device allows no file transfer before a login.");
            }
        }
    }
}
