/*
 * Describes one watched folder: where it is, which printer it uses, how file names are filtered,
 * and what happens afterwards to source files and to files that could not be printed. ReadValues
 * and StoreValues map each property to a key under the given path prefix. The filter list is kept
 * as numbered sub-entries plus a count. Every value that cannot be read falls back to its property
 * default. Copy gives an independent instance with its own filter list, and Equals compares all
 * nine properties, with filter order counting.
 */
using taldario.DataStorage;
using taldario.HotFolder.Settings;
using System.Collections.Generic;
using System.Linq;

namespace taldario.HotFolder.Settings
{
    /// <summary>
    /// NoFilter is the value of a new instance and the fallback when the stored FilterOption name
    /// does not parse.
    /// </summary>
    public enum FilterOption
    {
        NoFilter = 0,
        Exclude = 1,
        Restrict = 2,
    }

    /// <summary>
    /// SourceFileMover defaults to Subfolder and UnprintableFileMover to DoNothing, both for new
    /// instances and when the stored name does not parse.
    /// </summary>
    public enum FileMover
    {
        DoNothing,
        MoveToLocation,
        Trash,
        Subfolder
    }
}

namespace HotFolder.Settings
{
    public class HotFolderConfig
    {
        public List<string> Filter { get; set; } = new List<string>();

        public FilterOption FilterOption { get; set; }

        public string HotFolderPath { get; set; } = "";

        public string Name { get; set; } = "";

        public string Printer { get; set; } = "";

        public FileMover SourceFileMover { get; set; } = FileMover.Subfolder;

        public string SourceFilesPath { get; set; } = "";

        public FileMover UnprintableFileMover { get; set; } = FileMover.DoNothing;

        public string UnprintableFilesPath { get; set; } = "";

        public void ReadValues(Data data, string path)
        {
            // filter
            FilterOption resultFilterOption;
            FileMover resultSourceFileMover, resultUnprintableFileMover;
            try
            {
                // The count key is read first. If it is missing or not an integer (int.Parse uses
                // the current culture), the whole block is skipped and Filter keeps what it
                // already had. Entries are appended, so reading into an instance that already
                // holds filters adds to them.
                int resultFilterCount = int.Parse(data.GetValue(path + @"Filter\numClasses"));
                for (int i = 0; i < resultFilterCount; i++)
                {
                    // An entry that fails to read is skipped on its own, so later entries still
                    // load but move down one index. With a count of 3 and entry 1 unreadable,
                    // Filter gets entries 0 and 2.
                    try
                    {
                        string resultFilter = Data.UnescapeString(data.GetValue(path + @"Filter\" + i + @"\Filter"));
                        this.Filter.Add(resultFilter);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            // filterOption
            this.FilterOption = (System.Enum.TryParse(data.GetValue(path + "FilterOption"),
            out resultFilterOption)) ? resultFilterOption : FilterOption.NoFilter;

            // hotFolderPath
            try
            {
                // Text fields are unescaped on read because StoreValues escapes them; any failure
                // leaves an empty string, which is the property default.
                this.HotFolderPath = Data.UnescapeString(data.GetValue(path + "HotFolderPath"));
            }
            catch
            {
                this.HotFolderPath = "";
            }

            // name
            try
            {
                this.Name = Data.UnescapeString(data.GetValue(path + "Name"));
            }
            catch
            {
                this.Name = "";
            }

            // printer
            try
            {
                this.Printer = Data.UnescapeString(data.GetValue(path + "Printer"));
            }
            catch
            {
                this.Printer = "";
            }

            // sourceFileMover
            this.SourceFileMover = (System.Enum.TryParse(data.GetValue(path + "SourceFileMover"),
            out resultSourceFileMover)) ? resultSourceFileMover : FileMover.Subfolder;

            // sourceFilesPath
            try
            {
                this.SourceFilesPath = Data.UnescapeString(data.GetValue(path + "SourceFilesPath"));
            }
            catch
            {
                this.SourceFilesPath = "";
            }

            // unprintableFileMover
            this.UnprintableFileMover = (System.Enum.TryParse(data.GetValue(path + "UnprintableFileMover"),
            out resultUnprintableFileMover)) ? resultUnprintableFileMover : FileMover.DoNothing;

            // unprintableFilesPath
            try
            {
                this.UnprintableFilesPath = Data.UnescapeString(data.GetValue(path + "UnprintableFilesPath"));
            }
            catch
            {
                this.UnprintableFilesPath = "";
            }

        }

        public void StoreValues(Data data, string path)
        {
            // filter
            for (int i = 0; i < Filter.Count; i++)
            {
                // Each entry goes to Filter\i\Filter. For example, ["*.tmp", "*.log"] writes
                // Filter\0\Filter and Filter\1\Filter, and the count key below gets "2".
                // ReadValues relies on that count to know how many indices to read.
                data.SetValue(path + @"Filter\" + i + @"\Filter", Data.EscapeString(Filter[i]));
            }
            data.SetValue(path + @"Filter\numClasses", Filter.Count.ToString());

            // filterOption
            data.SetValue(path + "FilterOption", FilterOption.ToString());

            // hotFolderPath
            data.SetValue(path + "HotFolderPath", Data.EscapeString(HotFolderPath));

            // name
            data.SetValue(path + "Name", Data.EscapeString(Name));

            // printer
            data.SetValue(path + "Printer", Data.EscapeString(Printer));

            // sourceFileMover
            data.SetValue(path + "SourceFileMover", SourceFileMover.ToString());

            // sourceFilesPath
            data.SetValue(path + "SourceFilesPath", Data.EscapeString(SourceFilesPath));

            // unprintableFileMover
            data.SetValue(path + "UnprintableFileMover", UnprintableFileMover.ToString());

            // unprintableFilesPath
            data.SetValue(path + "UnprintableFilesPath", Data.EscapeString(UnprintableFilesPath));
        }

        public HotFolderConfig Copy()
        {
            return new HotFolderConfig()
            {
                Filter = new List<string>(Filter),
                FilterOption = FilterOption,
                HotFolderPath = HotFolderPath,
                Name = Name,
                Printer = Printer,
                SourceFileMover = SourceFileMover,
                SourceFilesPath = SourceFilesPath,
                UnprintableFileMover = UnprintableFileMover,
                UnprintableFilesPath = UnprintableFilesPath
            };
        }

        public override bool Equals(object o)
        {
            if (o is HotFolderConfig == false) return false;
            HotFolderConfig s = o as HotFolderConfig;

            // SequenceEqual makes filter order significant, so [a, b] and [b, a] are not equal.
            if (Filter.SequenceEqual(s.Filter) == false) return false;
            if (FilterOption.Equals(s.FilterOption) == false) return false;
            if (HotFolderPath.Equals(s.HotFolderPath) == false) return false;
            if (Name.Equals(s.Name) == false) return false;
            if (Printer.Equals(s.Printer) == false) return false;
            if (SourceFileMover.Equals(s.SourceFileMover) == false) return false;
            if (SourceFilesPath.Equals(s.SourceFilesPath) == false) return false;
            if (UnprintableFileMover.Equals(s.UnprintableFileMover) == false) return false;
            if (UnprintableFilesPath.Equals(s.UnprintableFilesPath) == false) return false;


            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

}
