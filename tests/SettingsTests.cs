/*
 * Writes a config.xml into a fresh temporary directory, reads it back through MediaPlayerSettings,
 * and checks sorting, option lists and a save that keeps both edits and additions. Reading,
 * editing, saving and reading again all happen in the same directory. A final save to a missing
 * folder is expected to fail.
 */
using System;
using System.IO;
using System.Linq;
using MediaPlayerInterface;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsAreReadSortedAndSavedInPlace()
        {
            // A GUID in the name keeps separate runs from sharing or overwriting one another's
            // files.
            string dir = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "config.xml"),
                "<settings>" +
                "<setting><settingorder>2</settingorder><datatype>string</datatype><settingname>b</settingname><settingdescription>B</settingdescription><settingdata>x</settingdata></setting>" +
                "<setting><settingorder>1</settingorder><datatype>int</datatype><settingname>a</settingname><settingdescription>A</settingdescription><settingdata>5</settingdata><settingoption>1</settingoption><settingoption>5</settingoption></setting>" +
                "<setting><settingorder>oops</settingorder><datatype>bool</datatype><settingname>c</settingname><settingdescription>C</settingdescription><settingdata>true</settingdata></setting>" +
                "</settings>");

            var settings = MediaPlayerSettings.getSettingsFromFile(dir);
            // Settings come back ordered by settingorder; the non-numeric "oops" sorts ahead of 1
            // and 2, so c comes first, then a, then b.
            Assert.Equal(new[] { "c", "a", "b" }, settings.Select(s => s.settingName));
            Assert.Equal("true", settings[0].settingData);
            // Repeated settingoption elements are gathered in document order.
            Assert.Equal(new[] { "1", "5" }, settings[1].settingOptions);

            // Index 2 is b after sorting, so this edits b; the new setting d has no entry in the
            // file yet.
            settings[2].settingData = "y";
            settings.Add(new MediaPlayerSetting { settingName = "d", datatype = "string", settingData = "new", settingOrder = 0 });
            Assert.True(MediaPlayerSettings.saveSettingsToFile(settings, dir));

            var saved = MediaPlayerSettings.getSettingsFromFile(dir);
            Assert.Equal(4, saved.Count);
            Assert.Equal("y", saved.Single(s => s.settingName == "b").settingData);
            Assert.Equal("new", saved.Single(s => s.settingName == "d").settingData);
            // Saving into a directory that does not exist reports false rather than throwing.
            Assert.False(MediaPlayerSettings.saveSettingsToFile(settings, Path.Combine(dir, "missing")));
        }
    }
}
