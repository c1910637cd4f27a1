using System.Text;

namespace FireStarter.BO.Base
{
    /// <summary>
    /// String checks and formatting used by the definitions.
    /// </summary>
    internal static class Utilities
    {
        public static bool IsOnlyLettersOrNumbers(string value)
        {
            foreach (char c in value)
            {
                if (!char.IsLetterOrDigit(c)) return false;
            }
            return true;
        }

        /// <summary>
        /// Splits a Pascal-case name into words, keeping a run of capitals together: "CustomerID"
        /// gives "Customer ID" and "XMLFile" gives "XML File". Underscores become spaces.
        /// </summary>
        public static string GetPropertyNameForDisplay(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName)) return propertyName;
            StringBuilder display = new StringBuilder();
            for (int i = 0; i < propertyName.Length; i++)
            {
                char c = propertyName[i];
                if (c == '_') c = ' ';
                else if (i > 0 && char.IsUpper(c) && propertyName[i - 1] != '_'
                    && (!char.IsUpper(propertyName[i - 1]) || (i + 1 < propertyName.Length && char.IsLower(propertyName[i + 1]))))
                {
                    display.Append(' ');
                }
                display.Append(c);
            }
            return display.ToString();
        }

        /// <summary>
        /// True when the text holds no control characters.
        /// </summary>
        public static bool IsReadableString(string value)
        {
            foreach (char c in value)
            {
                if (char.IsControl(c)) return false;
            }
            return true;
        }
    }
}
