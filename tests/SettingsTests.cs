/*
 * xUnit tests for Settings: save and load round trips, defaults for missing or unreadable values,
 * storage under a key prefix, failure reporting, the load validator, and copies that stay
 * independent. MemoryStorage copies keys between Data instances and can be set to throw. Sample
 * builds the settings that most tests save or compare against. Each test calls Sample afresh, so
 * no instance is shared between tests.
 */
using HotFolder.Settings;
using System;
using System.IO;
using taldario.DataStorage;
using taldario.DataStorage.Storage;
using taldario.HotFolder.Settings;
using Xunit;

namespace SettingsTests
{
    /// <summary>
    /// Keeps a Data in memory, copied key by key, and throws on every call once told to fail.
    /// </summary>
    class MemoryStorage : IStorage
    {
        public Data Stored = Data.CreateDataStorage();

        public bool Fail;

        public void ReadData(Data data)
        {
            CopyKeys(this.Stored, data);
        }

        public void WriteData(Data data)
        {
            // Starting from a fresh Data drops keys left by an earlier save, so Stored holds
            // exactly the last write.
            this.Stored = Data.CreateDataStorage();
            CopyKeys(data, this.Stored);
        }

        void CopyKeys(Data from, Data to)
        {
            // Checked before any key is copied, so a failing call copies nothing.
            if (this.Fail) throw new IOException("storage failed");
            foreach (string key in from.Keys)
            {
                to.SetValue(key, from.GetValue(key));
            }
        }
    }

    public class SettingsTests
    {
        static Settings Sample()
        {
            Settings settings = new Settings();
            settings.GeneralSettings = new GeneralSettings()
            {
                Language = "Deutsch",
                LoggingLevel = LoggingLevel.Debug,
                SettingsVersion = 2,
                StartWithWindows = true
            };
            // The name holds a line break, and the paths hold doubled and trailing backslashes, so
            // a round trip shows that such values come back unchanged.
            HotFolderConfig office = new HotFolderConfig()
            {
                Name = "Office\nfloor 2",
                HotFolderPath = @"C:\hot\office",
                Printer = @"\\server\laser",
                FilterOption = FilterOption.Restrict,
                SourceFileMover = FileMover.MoveToLocation,
                SourceFilesPath = @"C:\done\",
                UnprintableFileMover = FileMover.Trash
            };
            office.Filter.Add("*.pdf");
            office.Filter.Add("*.txt");
            settings.HotFolderConfigs.Add(office);
            // This folder leaves every other field at its default.
            settings.HotFolderConfigs.Add(new HotFolderConfig() { Name = "Plain", Printer = "Label" });
            return settings;
        }

        [Fact]
        public void SavedSettingsLoadBackEqual()
        {
            Settings original = Sample();
            MemoryStorage storage = new MemoryStorage();

            Assert.True(original.SaveData(storage));
            Settings loaded = new Settings();
            Assert.True(loaded.LoadData(storage));

            Assert.Equal(2, loaded.HotFolderConfigs.Count);
            Assert.True(loaded.Equals(original));
        }

        [Fact]
        public void MissingOrBrokenValuesFallBackToTheirDefaults()
        {
            MemoryStorage storage = new MemoryStorage();
            Data data = storage.Stored;
            data.SetValue(@"GeneralSettings\LoggingLevel", "Loud");
            data.SetValue(@"GeneralSettings\SettingsVersion", "3");
            data.SetValue(@"GeneralSettings\StartWithWindows", "True");
            // The trailing backslash is an escape with nothing after it; the test expects the name
            // to fall back to empty.
            data.SetValue(@"HotFolderConfigs\0\Name", @"broken\");
            // A count that is no number means no filter entry is read, even though entry 0 is
            // present.
            data.SetValue(@"HotFolderConfigs\0\Filter\numClasses", "two");
            data.SetValue(@"HotFolderConfigs\0\Filter\0\Filter", "*.pdf");
            data.SetValue(@"HotFolderConfigs\0\Printer", "Laser");
            data.SetValue(@"HotFolderConfigs\0\UnprintableFileMover", "Trash");

            // Without the folder count no folder is read.
            Settings withoutCount = new Settings();
            Assert.True(withoutCount.LoadData(storage));
            Assert.Empty(withoutCount.HotFolderConfigs);

            // Folders are read only up to this count, which is kept under the same numClasses key
            // name as the filter count.
            data.SetValue(@"HotFolderConfigs\numClasses", "1");
            Settings settings = new Settings();
            Assert.True(settings.LoadData(storage));

            Assert.Equal("English", settings.GeneralSettings.Language);
            // "Loud" names no level, so the default Info is expected; the missing Language falls
            // back to English.
            Assert.Equal(LoggingLevel.Info, settings.GeneralSettings.LoggingLevel);
            // Without a validator, a version above the current one is simply taken.
            Assert.Equal(3, settings.GeneralSettings.SettingsVersion);
            Assert.True(settings.GeneralSettings.StartWithWindows);
            HotFolderConfig folder = Assert.Single(settings.HotFolderConfigs);
            Assert.Equal("", folder.Name);
            Assert.Empty(folder.Filter);
            Assert.Equal(FileMover.Subfolder, folder.SourceFileMover);
            Assert.Equal("Laser", folder.Printer);
            Assert.Equal(FileMover.Trash, folder.UnprintableFileMover);
        }

        [Fact]
        public void SettingsStoredUnderAPathReadBackFromIt()
        {
            // Every key is stored under the Backup\ prefix; reading with the same prefix must give
            // back the same settings.
            Data data = Sample().StoreValues(@"Backup\");

            Settings settings = new Settings();
            settings.ReadValues(data, @"Backup\");

            Assert.True(settings.Equals(Sample()));
        }

        [Fact]
        public void FailingStorageGivesFalse()
        {
            MemoryStorage storage = new MemoryStorage() { Fail = true };

            // The test expects both calls to report the thrown IOException as false instead of
            // letting it escape.
            Assert.False(Sample().SaveData(storage));
            Assert.False(new Settings().LoadData(storage));
        }

        [Fact]
        public void ValidatorCanRefuseTheData()
        {
            MemoryStorage storage = new MemoryStorage();
            Sample().SaveData(storage);

            Settings refused = new Settings();
            Assert.False(refused.LoadData(storage, data => throw new InvalidDataException("refused")));
            // A refused load must leave the settings equal to a fresh instance, so no values may
            // be applied before the validator throws.
            Assert.True(refused.Equals(new Settings()));

            Settings accepted = new Settings();
            Assert.True(accepted.LoadData(storage, data => { }));
            Assert.True(accepted.Equals(Sample()));
        }

        [Fact]
        public void EditedCopyComparesUnequalAndLeavesTheSource()
        {
            Settings source = Sample();
            Assert.True(source.Copy().Equals(source));

            Settings general = source.Copy();
            general.GeneralSettings.StartWithWindows = false;
            Assert.False(general.Equals(source));

            Settings filter = source.Copy();
            // Changing a list inside a copied folder must not reach the source, so the copy has to
            // reach down to the filters.
            filter.HotFolderConfigs[0].Filter.Add("*.docx");
            Assert.False(filter.Equals(source));

            // Comparing with a fresh Sample shows that none of the edits reached the source.
            Assert.True(source.Equals(Sample()));
        }
    }
}
