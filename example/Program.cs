/*
 * Command-line example that loads hot-folder print settings from a key=value text file and prints
 * them. When a folder is given, it adds that folder to a copy and saves the copy to the same file.
 * FileStorage is the IStorage that Settings.LoadData and SaveData use. Loading runs
 * RefuseNewerVersion as the validator. The loaded settings stay untouched, so they can be compared
 * with the edited copy.
 */
using HotFolder.Settings;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using taldario.DataStorage;
using taldario.DataStorage.Storage;
using taldario.HotFolder.Settings;

namespace Example
{
    /// <summary>
    /// Keeps a Data in a text file, one key=value line a key.
    /// </summary>
    class FileStorage : IStorage
    {
        private readonly string path;

        public FileStorage(string path)
        {
            this.path = path;
        }

        public void ReadData(Data data)
        {
            foreach (string line in File.ReadAllLines(this.path))
            {
                // Splits at the first '=', so keys cannot hold '=' but values can: "Printer=a=b"
                // gives key "Printer" and value "a=b". A line with no '=' makes IndexOf give -1,
                // and Substring(0, -1) throws.
                int split = line.IndexOf('=');
                data.SetValue(line.Substring(0, split), line.Substring(split + 1));
            }
        }

        public void WriteData(Data data)
        {
            // Overwrites the whole file, one line per key; a null value is written as "key="
            // because string concatenation treats null as empty.
            File.WriteAllLines(this.path, data.Keys.Select(key => key + "=" + data.GetValue(key)));
        }
    }

    /// <summary>
    /// Plays the print program's part: loads the settings file, shows it, and adds and saves a
    /// folder when one is given.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // Accepts one argument, or four or more; two or three would leave the printer missing.
            if (args.Length == 0 || (args.Length > 1 && args.Length < 4))
            {
                Console.Error.WriteLine("usage: <settings file> [<name> <hot folder path> <printer> [<filter>...]]");
                return 1;
            }

            FileStorage storage = new FileStorage(args[0]);
            Settings settings = new Settings();
            bool loaded = settings.LoadData(storage, RefuseNewerVersion);
            Console.WriteLine(loaded ? "loaded" : "not loaded");
            Print(settings);

            if (args.Length > 1)
            {
                // Edits go to a copy so the loaded settings stay as they were for the comparison
                // below.
                Settings edited = settings.Copy();
                HotFolderConfig folder = new HotFolderConfig() { Name = args[1], HotFolderPath = args[2], Printer = args[3] };
                folder.Filter.AddRange(args.Skip(4));
                // Filters given on the command line switch the option to Restrict; with none it
                // keeps its default.
                if (folder.Filter.Count > 0) folder.FilterOption = FilterOption.Restrict;
                edited.HotFolderConfigs.Add(folder);
                Console.WriteLine(edited.Equals(settings) ? "unchanged" : "changed");
                Console.WriteLine(edited.SaveData(storage) ? "saved" : "not saved");
            }
            // Gives 0 even when loading or saving failed; only a bad argument count gives 1.
            return 0;
        }

        // Settings written by a newer program are refused; a version that is no number passes.
        static void RefuseNewerVersion(Data data)
        {
            int version;
            // A missing key gives null, so TryParse fails and the data passes; the limit is the
            // version a fresh GeneralSettings carries.
            if (int.TryParse(data.GetValue(@"GeneralSettings\SettingsVersion"), NumberStyles.Any, CultureInfo.InvariantCulture, out version)
                && version > new GeneralSettings().SettingsVersion)
            {
                throw new InvalidDataException("Settings version " + version + " is newer than this program's.");
            }
        }

        static void Print(Settings settings)
        {
            GeneralSettings general = settings.GeneralSettings;
            Console.WriteLine("Language: " + general.Language);
            Console.WriteLine("LoggingLevel: " + general.LoggingLevel);
            Console.WriteLine("SettingsVersion: " + general.SettingsVersion);
            Console.WriteLine("StartWithWindows: " + general.StartWithWindows);
            foreach (HotFolderConfig folder in settings.HotFolderConfigs)
            {
                Console.WriteLine("Folder: " + folder.Name);
                Console.WriteLine("  HotFolderPath: " + folder.HotFolderPath);
                Console.WriteLine("  Printer: " + folder.Printer);
                Console.WriteLine("  Filter: " + folder.FilterOption + " " + string.Join(" ", folder.Filter));
                Console.WriteLine("  SourceFileMover: " + folder.SourceFileMover + " " + folder.SourceFilesPath);
                Console.WriteLine("  UnprintableFileMover: " + folder.UnprintableFileMover + " " + folder.UnprintableFilesPath);
            }
        }
    }
}
