using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MediaPlayerInterface;
using Plugin = MediaPlayerInterface.MediaPlayerInterface.IMediaPlayerInterface;

namespace Tests
{
    /// <summary>Does the host program's part: a config in a temporary folder, pointed at 127.0.0.1.</summary>
    static class Host
    {
        public static int FreePort()
        {
            // Port 0 makes the system pick an unused port, which is read back and then released so
            // the player can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string TempFolder()
        {
            // The GUID keeps tests that run side by side, and reruns, from sharing one config.
            string dir = Path.Combine(Path.GetTempPath(), "welralia-tests-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string ConfigFolder(string root, string suffix = "")
        {
            // suffix is empty for the config of index 0; the tests pass "_2" for the folder
            // written for index 2.
            return Path.Combine(root, "QUAMEVIK_" + typeof(WelraLia.WelraLia).Assembly.GetName().Version + suffix);
        }

        public static Plugin Plugin(int port, string priority = "2")
        {
            Plugin plugin = new WelraLia.WelraLia();
            string root = TempFolder();
            plugin.setPluginConfigLocation(root, 0);
            var settings = MediaPlayerSettings.getSettingsFromFile(ConfigFolder(root));
            foreach (MediaPlayerSetting setting in settings)
            {
                switch (setting.settingName)
                {
                    case "active": setting.settingData = "true"; break;
                    case "priority": setting.settingData = priority; break;
                    case "playeraddress": setting.settingData = "127.0.0.1"; break;
                    case "port": setting.settingData = port.ToString(); break;
                    case "uselibrary": setting.settingData = "true"; break;
                }
            }
            // The edited settings must be saved before loadSettings reads them.
            MediaPlayerSettings.saveSettingsToFile(settings, ConfigFolder(root));
            plugin.loadSettings();
            plugin.InitInterface();
            return plugin;
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // Checks every 100 ms until the condition holds or time runs out, then checks once
            // more so a condition met at the deadline still passes; the default gives up after
            // about 10 seconds.
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(100);
            return condition();
        }
    }
}
