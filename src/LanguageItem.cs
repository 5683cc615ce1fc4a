/*
 * Plain pair of key and value strings; the empty constructor leaves both null.
 */
namespace PelneRex.ReefStatus
{
    public class LanguageItem
    {
        public LanguageItem()
        {

        }
        public LanguageItem(string key, string value)
        {
            Key = key;
                Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }

    }
}
