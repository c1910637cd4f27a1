/*
 * Holds one named text value, as DefKeyValuePairs builds from dictionary entries. The key is set
 * only in the constructor, while the value may change later.
 */
using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    internal class DefKeyValuePair : ViewableClass
    {
        private readonly Property<string> _key;
        private readonly Property<string> _value;

        public DefKeyValuePair(string key, string value)
        {
            _key = AddProperty<string>("Key");
            _key.Value = key;
            _value = AddProperty<string>("Value");
            _value.Value = value;
        }

        /// <summary>
        /// Read-only, because DefKeyValuePairs.FindItem matches pairs by their key.
        /// </summary>
        public string Key
        {
            get { return _key.Value; }
        }

        public string Value
        {
            get { return _value.Value; }
            set { _value.Value = value; }
        }

        public override string Name
        {
            get { return "KeyValuePair"; }
        }

        public override string Description
        {
            get { return Key; }
        }
    }
}
