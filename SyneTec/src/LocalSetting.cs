/*
 * One stored setting, a name as primary key and its text value.
 */
using SQLite;

namespace SyneTec
{
    public class LocalSetting
    {
        [PrimaryKey]
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
