namespace BravoNia.Extension
{
    public static class StringExtension
    {
        /// <summary>
        /// The text as an int; text that is not a number gives 0.
        /// </summary>
        public static int ToInt(this string value)
        {
            int result;
            int.TryParse(value, out result);
            return result;
        }
    }
}
