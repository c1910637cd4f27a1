/*
 * Describes a key of a class as a name, a message, an IgnoreIfNull flag and a child collection of
 * key properties. DefPrimaryKey derives from it and reads that collection in Contains.
 */
using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// An alternate key of a class: properties whose values together must be unique.
    /// </summary>
    internal class DefKey : ViewableClass
    {
        private readonly Property<string> _keyName;
        private readonly Property<string> _message;
        private readonly Property<bool> _ignoreIfNull;
        private readonly ChildCollection<DefKeyProperties> _defKeyProperties;

        public DefKey()
        {
            _keyName = AddProperty<string>("KeyName");
            _message = AddProperty<string>("Message");
            _ignoreIfNull = AddProperty<bool>("IgnoreIfNull");
            _defKeyProperties = AddChildCollection<DefKeyProperties>("KeyProperties");
            // The collection starts empty, so DefKeyProperties is never null on a new key.
            _defKeyProperties.Value = new DefKeyProperties();
        }

        public string KeyName
        {
            get { return _keyName.Value; }
            set { _keyName.Value = value; }
        }

        public string Message
        {
            get { return _message.Value; }
            set { _message.Value = value; }
        }

        public bool IgnoreIfNull
        {
            get { return _ignoreIfNull.Value; }
            set { _ignoreIfNull.Value = value; }
        }

        public DefKeyProperties DefKeyProperties
        {
            get { return _defKeyProperties.Value; }
        }

        public override string Name
        {
            get { return "Key"; }
        }

        public override string Description
        {
            // A key is shown by its KeyName, which may be null until one is set.
            get { return KeyName; }
        }
    }
}
