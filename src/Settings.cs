/*
 * Root settings object that loads and saves the general settings and a list of hot folder
 * configurations through an IStorage. Loading creates an empty Data, lets the storage fill it, and
 * then ReadValues passes the sub-paths GeneralSettings\ and HotFolderConfigs\i\ to the child
 * objects. Saving builds a fresh Data with the same path layout and hands it to the storage.
 * LoadData and SaveData report failure by returning false instead of throwing.
 */
using HotFolder.Settings;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace taldario.HotFolder.Settings
{
    public class Settings : DataStorage.ISettings
    {
        public bool LoadData(DataStorage.Storage.IStorage storage)
        {
            try
            {
                DataStorage.Data data = DataStorage.Data.CreateDataStorage();
                storage.ReadData(data);
                // ReadValues adds to the existing HotFolderConfigs, so loading into an instance
                // that already holds configs keeps the old ones as well.
                this.ReadValues(data); 
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool SaveData(taldario.DataStorage.Storage.IStorage storage)
        {
            try
            {
                DataStorage.Data data = this.StoreValues();
                storage.WriteData(data);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void ReadValues(DataStorage.Data data, string path = "")
        {
            GeneralSettings.ReadValues(data, path + @"GeneralSettings\");

            try
            {
                // A missing or unparsable count leaves the collection unchanged. An exception
                // while reading one config stops the loop, and the configs added before it stay.
                int resultHotFolderConfigsCount = int.Parse(data.GetValue(path + @"HotFolderConfigs\numClasses"));
                for (int i = 0; i < resultHotFolderConfigsCount; i++)
                {
                    HotFolderConfig resultHotFolderConfig = new HotFolderConfig();
                    resultHotFolderConfig.ReadValues(data, path + @"HotFolderConfigs\" + i + @"\");
                    this.HotFolderConfigs.Add(resultHotFolderConfig);
                }
            }
            catch
            {
            }

        }

        public void StoreValues(DataStorage.Data data, string path)
        {
            GeneralSettings.StoreValues(data, path + @"GeneralSettings\");

            // hotFolderConfigs
            for (int i = 0; i < HotFolderConfigs.Count; i++)
            {
                HotFolderConfigs[i].StoreValues(data, path + @"HotFolderConfigs\" + i + @"\");
            }
            // The count is written after the configs, using the same numClasses layout that
            // HotFolderConfig uses for its filters.
            data.SetValue(path + @"HotFolderConfigs\numClasses", HotFolderConfigs.Count.ToString());
        }

        public DataStorage.Data StoreValues(string path = "")
        {
            DataStorage.Data data = DataStorage.Data.CreateDataStorage();
            this.StoreValues(data, path);
            return data;
        }

        public Settings Copy()
        {
            Settings s = new Settings();

            s.GeneralSettings = this.GeneralSettings.Copy();

            // Each config is copied through its own Copy, so the new Settings shares no filter
            // lists or config objects with this one.
            s.HotFolderConfigs = new ObservableCollection<HotFolderConfig>();
            for (int i = 0; i < this.HotFolderConfigs.Count; i++)
            {
                s.HotFolderConfigs.Add(this.HotFolderConfigs[i].Copy());
            }


            return s;
        }

        public override bool Equals(object o)
        {
            if (o is Settings == false) return false;
            Settings s = o as Settings;

            if (GeneralSettings.Equals(s.GeneralSettings) == false) return false;

            // Configs are compared position by position, so the same configs in a different order
            // are not equal.
            if (this.HotFolderConfigs.Count != s.HotFolderConfigs.Count) return false;
            for (int i = 0; i < this.HotFolderConfigs.Count; i++)
            {
                if (this.HotFolderConfigs[i].Equals(s.HotFolderConfigs[i]) == false) return false;
            }


            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool LoadData(DataStorage.Storage.IStorage storage, Action<DataStorage.Data> dataValidation)
        {
            try
            {
                DataStorage.Data data = DataStorage.Data.CreateDataStorage();
                storage.ReadData(data);
                // Validation runs on the raw data before any value is applied. If it throws,
                // LoadData returns false and this object is left as it was.
                dataValidation(data);
                this.ReadValues(data);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public GeneralSettings GeneralSettings { get; set; } = new GeneralSettings();

        public ObservableCollection<HotFolderConfig> HotFolderConfigs { get; set; } = new ObservableCollection<HotFolderConfig>();
    }
}
