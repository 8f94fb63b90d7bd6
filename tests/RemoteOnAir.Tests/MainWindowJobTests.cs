/*
 * Checks command-line parsing, the shortcut section of a project file written to disk and read
 * back, a project with no such section, and Clone of the configuration settings. The round trip
 * uses a fresh temp file that is deleted in finally, even when an assert fails.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Xml;
using RemoteOnAir.ShortCuts;
using RemoteOnAir.ViewModels;
using Xunit;

namespace RemoteOnAir.Tests
{
    public class MainWindowJobTests
    {
        [Fact]
        public void CommandLineGivesInstanceAutoConnectAndRootedProject()
        {
            string project = Path.Combine(Path.GetTempPath(), "Show.SLRemOnAirCfg");

            // #3 gives instance 3 and -CONNECT turns on auto-connect. Of the three paths, the
            // asserts show the rooted .SLRemOnAirCfg one is returned, not the relative name before
            // it or the .xml after it.
            Program.ParseCommandLine(new[] { "#3", "-CONNECT", "Relative.SLRemOnAirCfg", project, Path.Combine(Path.GetTempPath(), "x.xml") },
                out int instance, out string projectFileName, out bool bAutoConnect);

            Assert.Equal(3, instance);
            Assert.True(bAutoConnect);
            Assert.Equal(project, projectFileName);

            // With no arguments the result is instance 1, an empty (not null) project name, and no
            // auto-connect.
            Program.ParseCommandLine(new string[0], out instance, out projectFileName, out bAutoConnect);
            Assert.Equal(1, instance);
            Assert.Equal(string.Empty, projectFileName);
            Assert.False(bAutoConnect);
        }

        // The ShortcutMgr part of the project file as RemoteOnAirWindow.save writes it and load reads it.
        [Fact]
        public void ProjectFileKeepsShortcutsThroughSaveAndOpen()
        {
            var mgr = new ShortCutMgr();
            mgr.ShortCuts.Add(new ShortCutKey(Key.F5, ModifierKeys.None), "OnAir1.Time.Start");
            mgr.ShortCuts.Add(new ShortCutKey(Key.P, ModifierKeys.Control | ModifierKeys.Shift), "OnAir1.Video.Play");

            var doc = new XmlDocument();
            var root = doc.CreateElement("RemoteOnAirConfig");
            doc.AppendChild(root);
            root.AppendChild(doc.CreateElement("OnAirItemMgr"));
            var shortCutElement = doc.CreateElement("ShortcutMgr");
            // save fills the ShortcutMgr element, which then sits beside an empty OnAirItemMgr
            // under the same root, as in a project file.
            mgr.save(shortCutElement, doc);
            root.AppendChild(shortCutElement);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".SLRemOnAirCfg");
            try
            {
                doc.Save(file);
                var read = new XmlDocument();
                read.Load(file);

                var loaded = new ShortCutMgr();
                Assert.True(loaded.load(read.DocumentElement.SelectSingleNode("ShortcutMgr") as XmlElement));
                Assert.Equal(2, loaded.ShortCuts.Count);
                // Lookups with newly built ShortCutKey values succeed, so keys compare by key and
                // modifiers, and Control|Shift survives the write and read.
                Assert.Equal("OnAir1.Video.Play", loaded.ShortCuts[new ShortCutKey(Key.P, ModifierKeys.Control | ModifierKeys.Shift)]);
                Assert.Equal("OnAir1.Time.Start", loaded.ShortCuts[new ShortCutKey(Key.F5, ModifierKeys.None)]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ProjectWithoutShortcutSectionOpensWithNoShortcuts()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<RemoteOnAirConfig><OnAirItemMgr /></RemoteOnAirConfig>");
            var mgr = new ShortCutMgr();
            mgr.ShortCuts.Add(new ShortCutKey(Key.F1, ModifierKeys.None), "OnAir1.Old");

            // SelectSingleNode gives null here, yet load still returns true and drops the shortcut
            // added before it.
            Assert.True(mgr.load(doc.DocumentElement.SelectSingleNode("ShortcutMgr") as XmlElement));
            Assert.Empty(mgr.ShortCuts);
        }

        [Fact]
        public void ConfigurationSettingsCopyKeepsMagnifications()
        {
            var settings = new ConfigurationSettingsViewModel
            {
                ConfigurationName = "Studio",
                IconFileName = "studio.ico",
                SimpleMagnification = 150,
                ButtonMagnification = 200
            };

            // Clone returns object, hence the cast; all four values must carry over.
            var copy = (ConfigurationSettingsViewModel)settings.Clone();

            Assert.Equal("Studio", copy.ConfigurationName);
            Assert.Equal("studio.ico", copy.IconFileName);
            Assert.Equal(150, copy.SimpleMagnification);
            Assert.Equal(200, copy.ButtonMagnification);
        }
    }
}
