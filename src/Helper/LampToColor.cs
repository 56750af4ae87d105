namespace BravoNia.Helper
{
    /// <summary>
    /// Colours of the lamps and button borders.
    /// </summary>
    public static class LampToColor
    {
        public const string LAMP_OPERABLE_LIGHT = "#FF1BA1E2";
        public const string LAMP_INOPERABLE_LIGHT = "#FFC5C5C5";
        public const string LAMP_CONTROLLABLE_LIGHT = "#FF1BA349";
        public const string LAMP_UNCOTROLLABLE_LIGHT = "#FFD7D7D7";
        public const string LAMP_CLICK_LIGHT = "#FFFF8000";
    }

    public static class InfoNumber
    {
        // Resource key of the title of a prompt about a missing choice
        public const string INFO_AREANOTSELECTED = "str_Prompt";
    }

    public static class NoConfiguration
    {
        // productModelNumber before a unit has reported its model
        public const string NO_PRODUCTMODEL = null;
    }
}
