namespace FireStarter.BO.Base
{
    internal static class StringManipulation
    {
        /// <summary>
        /// The English plural of a noun: "Customer" gives "Customers", "Category" gives
        /// "Categories" and "Address" gives "Addresses".
        /// </summary>
        public static string Pluralize(string noun)
        {
            if (string.IsNullOrEmpty(noun)) return noun;
            string lower = noun.ToLower();
            if (lower.EndsWith("y") && lower.Length > 1 && "aeiou".IndexOf(lower[lower.Length - 2]) < 0)
            {
                return noun.Substring(0, noun.Length - 1) + "ies";
            }
            if (lower.EndsWith("s") || lower.EndsWith("x") || lower.EndsWith("z") || lower.EndsWith("ch") || lower.EndsWith("sh"))
            {
                return noun + "es";
            }
            return noun + "s";
        }
    }
}
