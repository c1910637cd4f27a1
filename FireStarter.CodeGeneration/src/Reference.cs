/*
 * Pairs a directory with a DLL file name; both are fixed at construction. FullReferencePath joins
 * them on each read: lib and Habanero.BO.dll give lib\Habanero.BO.dll on Windows.
 */
using System.IO;

namespace FireStarter.CodeGeneration
{
    public class Reference
    {
        private readonly string _referencePath;
        private readonly string _referenceDllName;

        public Reference(string referencePath, string referenceDllName)
        {
            _referencePath = referencePath;
            _referenceDllName = referenceDllName;
        }

        public string ReferencePath
        {
            get { return _referencePath; }
        }

        public string ReferenceDllName
        {
            get { return _referenceDllName; }
        }

        /// <summary>
        /// Path.Combine returns the DLL name alone if that name is already a rooted path.
        /// </summary>
        public string FullReferencePath
        {
            get { return Path.Combine(_referencePath, _referenceDllName); }
        }
    }
}
