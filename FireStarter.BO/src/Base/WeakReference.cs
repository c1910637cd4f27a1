namespace FireStarter.BO.Base
{
    /// <summary>
    /// A typed weak reference whose target can be replaced.
    /// </summary>
    internal class WeakReference<T> where T : class
    {
        private readonly System.WeakReference _reference;

        public WeakReference(T target)
        {
            _reference = new System.WeakReference(target);
        }

        public T Target
        {
            get { return (T)_reference.Target; }
            set { _reference.Target = value; }
        }
    }
}
