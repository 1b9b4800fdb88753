/*
 * Stores settings in a SQLite file, one LocalSetting row per name, with every value kept as text.
 * Each call takes one shared lock, opens a new connection, makes sure the table exists, then looks
 * up the row whose Name matches. Loads parse that text into the requested type and fall back to
 * the caller's default on a missing row, a failed parse or any exception. Saves convert the value
 * with ToString and either insert a new row or update the existing one, and discard any exception.
 * Because values are untyped text, a setting saved through one overload can be read through
 * another whenever the text parses, so an int 5 reads back as long 5.
 */
using SyneTec;
using SQLite;
using System;
using System.IO;
using System.Linq;

namespace SyneTec.Services
{
    public class LocalSettings : ILocalSettings
    {
        /// <summary>
        /// Static, so every LocalSettings instance in the process shares it and no two calls touch
        /// the database file at once.
        /// </summary>
        static private object _lock = new object();

        /// <summary>
        /// Recomputed on each access. It points at settings.db in the user's documents folder.
        /// </summary>
        private string DBPath
        {
            get
            {
                var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                return Path.Combine(documentsPath, "settings.db");
            }
        }

        /// <summary>
        /// Same pattern as the other loads. The connection is created inside the lock and disposed
        /// when the lock block ends, including on the early return.
        /// </summary>
        public float LoadSettingFloat(string name, float defaultValue)
        {
            float ret;
            try
            {
                lock (_lock)
                {
                    // A fresh connection on every call, created inside the lock and closed when the
                    // lock block ends. The true argument stores DateTime values as ticks.
                    using SQLiteConnection db = new SQLiteConnection(DBPath, true);
                    // Runs on every call so that a read against a new database finds no row
                    // instead of failing on a missing table.
                    db.CreateTable<LocalSetting>();
                    LocalSetting _setting = db.Table<LocalSetting>().FirstOrDefault(s => s.Name == name);
                    if (_setting != null)
                    {
                        // The text was written by float.ToString and is read by float.TryParse,
                        // both under the current culture, so a value like 1.5 reads back while
                        // that culture's decimal separator stays the same.
                        if (float.TryParse(_setting.Value, out float v))
                        {
                            // Returning here disposes the connection and releases the lock before
                            // the value reaches the caller.
                            return v;
                        }
                    }
                }
                // Reached when no row has this name or its text did not parse.
                ret = defaultValue;
            }
            catch (Exception)
            {
                // Covers failures such as an unopenable database file, so callers never see an
                // exception from a load.
                ret = defaultValue;
            }

            return ret;
        }

        public int LoadSettingInt(string name, int defaultValue)
        {
            int ret;
            try
            {
                lock (_lock)
                {
                    using SQLiteConnection db = new SQLiteConnection(DBPath, true);
                    db.CreateTable<LocalSetting>();
                    LocalSetting _setting = db.Table<LocalSetting>().FirstOrDefault(s => s.Name == name);
                    if (_setting != null)
                    {
                        // A value saved through the long overload as 5000000000 overflows int, so
                        // TryParse fails and the default is returned.
                        if (int.TryParse(_setting.Value, out int v))
                        {
                            return v;

                        }
                    }
                }
                ret = defaultValue;
            }
            catch (Exception)
            {
                ret = defaultValue;
            }


            return ret;
        }

        /// <summary>
        /// Reads text saved by any overload. Int text always fits a long, while float text such as
        /// 1.5 fails to parse and gives the default.
        /// </summary>
        public long LoadSettingLong(string name, long defaultValue)
        {
            long ret;
            try
            {
                lock (_lock)
                {
                    using SQLiteConnection db = new SQLiteConnection(DBPath, true);
                    db.CreateTable<LocalSetting>();
                    LocalSetting _setting = db.Table<LocalSetting>().FirstOrDefault(s => s.Name == name);
                    if (_setting != null)
                    {
                        if (long.TryParse(_setting.Value, out long v))
                        {
                            return v;
                        }
                    }
                }

                ret = defaultValue;
            }
            catch (Exception)
            {
                ret = defaultValue;
            }


            return ret;
        }

        public bool LoadSettingBool(string name, bool defaultValue)
        {
            bool ret;
            try
            {
                lock (_lock)
                {
                    using SQLiteConnection db = new SQLiteConnection(DBPath, true);
                    db.CreateTable<LocalSetting>();
                    LocalSetting _setting = db.Table<LocalSetting>().FirstOrDefault(s => s.Name == name);
                    if (_setting != null)
                    {
                        // The bool save writes True or False, and bool.TryParse accepts them in
                        // any letter case, so the round trip holds. Text like 1 does not parse and
                        // gives the default.
                        if (bool.TryParse(_setting.Value, out bool v))
                        {
                            return v;
                        }
                    }
                }
                ret = defaultValue;
            }
            catch (Exception)
            {
                ret = defaultValue;
            }

            return ret;
        }

        public string LoadSettingString(string name, string defaultValue)
        {
            string ret;

            try
            {
                lock (_lock)
                {
                    using SQLiteConnection db = new SQLiteConnection(DBPath, true);
                    db.CreateTable<LocalSetting>();
                    LocalSetting _setting = db.Table<LocalSetting>().FirstOrDefault(s => s.Name == name);
                    if (_setting != null)
                    {
                        // Returned without parsing. A row whose Value is null yields null, not the
                        // default.
                        return _setting.Value;
                    }
                }
                ret = defaultValue;
            }
            catch (Exception)
            {
                ret = defaultValue;
            }

            return ret;
        }

        /// <summary>
        /// The lookup and the insert-or-update both run under the lock, so two saves of a new name
        /// from this process cannot both insert.
        /// </summary>
        public void SaveSetting(string name, string value)
        {
            try
            {
                lock (_lock)
                {
                    using SQLiteConnection db = new SQLiteConnection(DBPath, true);
                    db.CreateTable<LocalSetting>();

                    LocalSetting _setting = db.Table<LocalSetting>().FirstOrDefault(s => s.Name == name);
                    // No row yet for this name, so a new one is inserted; Name is the primary key,
                    // so each name has at most one row.
                    if (_setting == null)
                    {
                        LocalSetting setting = new LocalSetting()
                        {
                            Name = name,
                            Value = value
                        };
                        db.Insert(setting);
                    }
                    else
                    {
                        _setting.Value = value;
                        // Update locates the row through its Name primary key and overwrites only
                        // its text.
                        db.Update(_setting);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The int is stored as its decimal text, so it reads back through LoadSettingInt or
        /// LoadSettingLong.
        /// </summary>
        public void SaveSetting(string name, int value)
        {
            try
            {
                lock (_lock)
                {
                    using SQLiteConnection db = new SQLiteConnection(DBPath, true);
                    db.CreateTable<LocalSetting>();

                    var _setting = db.Table<LocalSetting>().FirstOrDefault(s => s.Name == name);
                    if (_setting == null)
                    {
                        LocalSetting setting = new LocalSetting()
                        {
                            Name = name,
                            Value = value.ToString()
                        };
                        db.Insert(setting);
                    }
                    else
                    {
                        _setting.Value = value.ToString();
                        db.Update(_setting);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void SaveSetting(string name, long value)
        {
            try
            {
                lock (_lock)
                {
                    using SQLiteConnection db = new SQLiteConnection(DBPath, true);
                    db.CreateTable<LocalSetting>();

                    var _setting = db.Table<LocalSetting>().FirstOrDefault(s => s.Name == name);
                    if (_setting == null)
                    {
                        LocalSetting setting = new LocalSetting()
                        {
                            Name = name,
                            Value = value.ToString()
                        };
                        db.Insert(setting);
                    }
                    else
                    {
                        _setting.Value = value.ToString();
                        db.Update(_setting);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void SaveSetting(string name, bool value)
        {
            try
            {
                lock (_lock)
                {
                    using SQLiteConnection db = new SQLiteConnection(DBPath, true);
                    db.CreateTable<LocalSetting>();

                    LocalSetting _setting = db.Table<LocalSetting>().FirstOrDefault(s => s.Name == name);
                    if (_setting == null)
                    {
                        LocalSetting setting = new LocalSetting()
                        {
                            Name = name,
                            Value = value.ToString()
                        };
                        db.Insert(setting);
                    }
                    else
                    {
                        _setting.Value = value.ToString();
                        db.Update(_setting);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The float is written with the current culture's format, which LoadSettingFloat parses
        /// with the same culture.
        /// </summary>
        public void SaveSetting(string name, float value)
        {
            try
            {
                lock (_lock)
                {
                    using SQLiteConnection db = new SQLiteConnection(DBPath, true);
                    db.CreateTable<LocalSetting>();

                    LocalSetting _setting = db.Table<LocalSetting>().FirstOrDefault(s => s.Name == name);
                    if (_setting == null)
                    {
                        LocalSetting setting = new LocalSetting()
                        {
                            Name = name,
                            Value = value.ToString()
                        };
                        db.Insert(setting);
                    }
                    else
                    {
                        _setting.Value = value.ToString();
                        db.Update(_setting);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
