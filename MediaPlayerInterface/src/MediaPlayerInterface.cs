/*
 * Defines the contract a media player plugin implements, the data types it exchanges with its
 * host, and reading and writing of a plugin's settings in a config.xml file. A host holds a plugin
 * through MediaPlayerSettings.plugin and works with it through the nested IMediaPlayerInterface.
 * That interface returns playback status, artwork, poster lists and progress, raises events, and
 * takes a MediaPlayerSettings to test a connection. getSettingsFromFile turns each setting element
 * under the settings root into a MediaPlayerSetting sorted by order, and saveSettingsToFile merges
 * a list back into the same file by setting name. Both methods take a directory, not a file path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;
using System.Drawing;
using System.Threading.Tasks;

namespace MediaPlayerInterface
{
    public class MediaPlayerInterface
    {
        public MediaPlayerInterface()
        {

        }

        /// <summary>
        /// Nested inside the MediaPlayerInterface class, so outside code names it
        /// MediaPlayerInterface.IMediaPlayerInterface, as MediaPlayerSettings.plugin does.
        /// </summary>
        public interface IMediaPlayerInterface
        {
            bool isActive();
            bool getlistfromlibrary();
            void setPluginConfigLocation(String configRootPath, int instance);
            Task<MoviePosterCommon.playerProgress> getPlayerProgress();
            Task<string> getConnectedHostProperties();

            bool InitInterface();
            bool isMediaPlaying();
            int getPriority();
            List<MoviePosterCommon.posterListObject> getPosterLibrary();
            MoviePosterCommon.PosterDisplayObject getNowPlaying();

            playbackStatus getPlaybackStatus();
            MediaArtwork getNowPlayingArtwork();

            event EventHandler PlaybackStarted;
            event EventHandler PlaybackStopped;
            event EventHandler LibraryUpdated;
            event EventHandler<EventArgs> AddToLog;
            event EventHandler mediaPlayerConnectionStatusChanged;
            event EventHandler testMediaPlayerConnectionStatusChanged;

            void startListening();
            void stopListening();
            void loadSettings();

            string executeCommand(string command, string[] args);
            MediaPlayerSettings getSettings();
            /// <summary>
            /// Receives the settings to test as an argument rather than reading loaded state, and
            /// reports the outcome as a PluginTestResult pair of flag and message.
            /// </summary>
            PluginTestResult testConnection(MediaPlayerSettings settings);
        }
    }

    public enum playbackStatus
    {
        PLAYING,
        PAUSED,
        STOPPED
    }

    public class MediaArtwork
    {
        public MediaArtwork()
        {
        }

        #region variables
        public Image fanartImage;
        public Image posterImage;
        public Image discImage;
        public Image logoImage;
        #endregion
    }

    /// <summary>
    /// One configurable value as stored in a setting element of config.xml. settingData holds the
    /// value as text whatever datatype says, and settingOptions collects every settingoption child
    /// in document order.
    /// </summary>
    public class MediaPlayerSetting
    {
        #region Variables
        public int settingOrder = 0;
        public string datatype = "";
        public string settingName = "";
        public string settingData = "";
        public string settingDescription = "";
        public List<string> settingOptions = new List<string>();
        #endregion
    }

    /// <summary>
    /// Outcome of testConnection. result defaults to false and message to empty until the
    /// constructor sets both.
    /// </summary>
    public class PluginTestResult
    {
        public bool result = false;

        public string message = "";
        public PluginTestResult(bool Result, string Message)
        {
            this.result = Result;
            this.message = Message;
        }
    }

    public class MediaPlayerSettings
    {
        #region Variables
        /// <summary>
        /// The plugin instance these settings belong to; null until a caller assigns it.
        /// </summary>
        public MediaPlayerInterface.IMediaPlayerInterface plugin = null;
        public String pluginName = "";
        public String pluginVersion = "";
        public String fileLocation = "";
        public List<MediaPlayerSetting> settingsList = new List<MediaPlayerSetting>();
        #endregion

        #region constructors
        public MediaPlayerSettings()
        {
            this.pluginName = "";
            this.fileLocation = "";
            this.settingsList = new List<MediaPlayerSetting>();
        }

        private MediaPlayerSettings(string name, string filelocation, List<MediaPlayerSetting> settings)
        {
            this.pluginName = name;
            this.fileLocation = filelocation;
            this.settingsList = settings;
        }
        #endregion

        #region static methods
        /// <summary>
        /// fileName is a directory, and config.xml is read from inside it. The result is an empty
        /// list when that file is missing. Each child of the top-level settings element that is
        /// named exactly setting (case-sensitive) becomes one MediaPlayerSetting, and other
        /// siblings are skipped.
        /// </summary>
        public static List<MediaPlayerSetting> getSettingsFromFile(string fileName)
        {
            List<MediaPlayerSetting> returnList = new List<MediaPlayerSetting>();
            String configXMLFile = Path.Combine(fileName, "config.xml");
            if (File.Exists(configXMLFile))
            {
                XmlDocument xmlSettingsDoc = new XmlDocument();
                // With no resolver, external resources referenced by the XML, such as a DTD, are
                // not fetched while loading.
                xmlSettingsDoc.XmlResolver = null;
                xmlSettingsDoc.Load(configXMLFile);
                XmlNode configNode = xmlSettingsDoc.SelectSingleNode("settings"); //settingNodes

                foreach (XmlNode settingNode in configNode) // For each <Setting> Node
                {
                    if (settingNode.Name == "setting")
                    {
                        MediaPlayerSetting setting = new MediaPlayerSetting();
                        foreach (XmlNode node in settingNode.ChildNodes)
                        {
                            try
                            {
                                // Child names are lowercased, so SettingName and settingname both
                                // match. Unknown names are ignored and leave the field at its
                                // default.
                                switch (node.Name.ToLower())
                                {
                                    case "datatype":
                                        setting.datatype = node.InnerText;
                                        break;
                                    case "settingname":
                                        setting.settingName = node.InnerText;
                                        break;
                                    case "settingdata":
                                        if (node.InnerText == null)
                                        {
                                            setting.settingData = "";
                                        }
                                        else
                                        {
                                            setting.settingData = node.InnerText;
                                        }
                                        break;
                                    case "settingorder":
                                        // Non-numeric text throws here and is caught below,
                                        // leaving settingOrder at 0 so the setting sorts with the
                                        // other order-0 settings.
                                        setting.settingOrder = Convert.ToInt32(node.InnerText);
                                        break;
                                    case "settingdescription":
                                        setting.settingDescription = node.InnerText;
                                        break;
                                    // Repeatable: each settingoption element appends one entry.
                                    case "settingoption":
                                        setting.settingOptions.Add(node.InnerText);
                                        break;
                                }
                            }
                            catch(Exception)
                            {
                                // A failing child loses only its own value. The remaining children
                                // are still read, and the setting is still added to the list.
                                Console.WriteLine("Error loading setting data for " + node.Name);
                            }
                        }
                        // Now add a setting to list of settings
                        returnList.Add(setting);
                    }
                }
            }
            // OrderBy is stable, so settings with equal order keep their file order. For example,
            // orders 2(a), 0, 2(b) come out as 0, 2(a), 2(b).
            returnList = returnList.OrderBy(o => o.settingOrder).ToList();
            return returnList;
        }

        /// <summary>
        /// Merges the given settings into an existing config.xml in the fileName directory and
        /// returns true only after it is saved. If the file does not exist, nothing is created and
        /// the result is false. Any exception is logged and also gives false, and because Save runs
        /// last, an exception leaves the file as it was.
        /// </summary>
        public static bool saveSettingsToFile(List<MediaPlayerSetting> settings, string fileName)
        {
            bool success = false;
            try
            {
                String configXMLFile = Path.Combine(fileName, "config.xml");
                if (File.Exists(configXMLFile))
                {
                    XmlDocument xmlSettingsDoc = new XmlDocument();
                    xmlSettingsDoc.XmlResolver = null;
                    xmlSettingsDoc.Load(configXMLFile);
                    XmlNode configNode = xmlSettingsDoc.SelectSingleNode("settings"); //settingNodes

                    XmlNodeList existingSettingNodes = configNode.ChildNodes;

                    

                    foreach (MediaPlayerSetting setting in settings) // For each <Setting> Node
                    {
                        bool found = false;
                        foreach (XmlNode exisitingSetting in existingSettingNodes)
                        {
                            // Matching is by exact settingname text, and every element with that
                            // name is updated, not just the first. A child without a settingname
                            // element makes SelectSingleNode return null, and the exception ends
                            // the save with false.
                            if (exisitingSetting.SelectSingleNode("settingname").InnerText == setting.settingName)
                            {
                                // Matched, let's update it
                                exisitingSetting.SelectSingleNode("datatype").InnerText = setting.datatype.ToString();
                                // On a match, only datatype, data and description are rewritten,
                                // and the file's settingorder and settingoption elements stay as
                                // they were.
                                exisitingSetting.SelectSingleNode("settingdata").InnerText = setting.settingData.ToString();
                                exisitingSetting.SelectSingleNode("settingdescription").InnerText = setting.settingDescription.ToString();

                                found = true;
                            }
                        }
                        // An unmatched setting is appended as a new setting element holding
                        // datatype, name, description, data and order. Its settingOptions are not
                        // written.
                        if (!found)
                        {
                            //couldn't find the setting, let's add it
                            XmlNode settingNode = xmlSettingsDoc.CreateNode(XmlNodeType.Element, "setting", null);

                            XmlNode datatypeNode = xmlSettingsDoc.CreateNode(XmlNodeType.Element, "datatype", null);
                            datatypeNode.InnerText = setting.datatype.ToString();
                            settingNode.AppendChild(datatypeNode);

                            XmlNode nameNode = xmlSettingsDoc.CreateNode(XmlNodeType.Element, "settingname", null);
                            nameNode.InnerText = setting.settingName.ToString();
                            settingNode.AppendChild(nameNode);

                            XmlNode descriptionNode = xmlSettingsDoc.CreateNode(XmlNodeType.Element, "settingdescription", null);
                            descriptionNode.InnerText = setting.settingDescription.ToString();
                            settingNode.AppendChild(descriptionNode);

                            XmlNode dataNode = xmlSettingsDoc.CreateNode(XmlNodeType.Element, "settingdata", null);
                            dataNode.InnerText = setting.settingData.ToString();
                            settingNode.AppendChild(dataNode);

                            XmlNode orderNode = xmlSettingsDoc.CreateNode(XmlNodeType.Element, "settingorder", null);
                            orderNode.InnerText = setting.settingOrder.ToString();
                            settingNode.AppendChild(orderNode);

                            // Now we save the setting
                            configNode.AppendChild(settingNode);
                        }
                    }
                    // Writes once, after all merges, over the same config.xml that was loaded.
                    xmlSettingsDoc.Save(configXMLFile);
                    success = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error saving plugin config: " + e.Message);
            }
            return success;
        }
        #endregion
    }
}
