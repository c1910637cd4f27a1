/*
 * Carries the text of a broken rule, the object it concerns and its level. It exposes that text as
 * Description, so a message can be listed and shown like any other viewable object.
 */
using FireStarter.Base;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    /// <summary>
    /// A message from a broken rule about its source object.
    /// </summary>
    internal class ErrorMessage : ViewableClass
    {
        private readonly IViewableClass _source;
        private readonly string _message;
        private readonly MessageLevel _level;

        /// <summary>
        /// The source is whatever the rule passes; CompulsoryRule passes the owning object, not the
        /// part that failed.
        /// </summary>
        public ErrorMessage(IViewableClass source, string message, MessageLevel level)
        {
            _source = source;
            _message = message;
            _level = level;
        }

        public IViewableClass Source
        {
            get { return _source; }
        }

        public string Message
        {
            get { return _message; }
        }

        public MessageLevel Level
        {
            get { return _level; }
        }

        /// <summary>
        /// Every message shares this fixed name, so messages are told apart by Description or
        /// Source.
        /// </summary>
        public override string Name
        {
            get { return "ErrorMessage"; }
        }

        public override string Description
        {
            get { return _message; }
        }
    }
}
