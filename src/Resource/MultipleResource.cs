namespace BravoNia.Resource
{
    /// <summary>
    /// Names, colours, resource keys and file paths of the multi-unit view.
    /// </summary>
    public static class MultipleResource
    {
        // Name parts of the preset text boxes in MultiQuickCanvas
        public const string VoltageText = "MultiVsetText";
        public const string CurrentText = "MultiIsetText";

        // Lamp colours
        public const string ColorGreen = "Green";
        public const string ColorLightGray = "LightGray";
        public const string ColorOrange = "Orange";
        public const string ColorRed = "Red";

        // Shown in a table cell until the unit has been read
        public const string DefaultCurrentString = "--";
        public const string DefaultUnitNoConvert = "--";

        // Booleans as XmlSerializer writes them
        public const string True = "true";
        public const string False = "false";

        // Files, joined to operationPath (the exe's folder)
        public const string MultipleParentPath = "Data";
        public const string MultiQuickDataXml = "Data\\MultiQuickData.xml";
        public const string MultipleShowDataXml = "Data\\MultipleShowData.xml";

        // Resource keys of the information window
        public const string InfoInformation = "str_Prompt";
        public const string InfoError = "str_Error";
        public const string InfoCannotConnect = "Cannot connect supply";
        public const string InfomationSetAddressContent = "str_NotesSetAddress";
        public const string MemorySuccessMessge = "str_MemorySuccess";
        public const string MemoryErrorMessge = "str_MemoryError";

        // Resource keys of the table's state column
        public const string StateBeginConnect = "str_WaitingForOnline";
        public const string StateStr4 = "str_State4";
        public const string StateStrError_Set = "str_StateError_Set";
        public const string StateStrError_Change = "str_StateError_Change";
        public const string StateStrError_Open = "str_StateError_Open";
        public const string StateStrSetKeepAway = "str_StateSetKeepAway";
    }

    public static class ConstValue
    {
        // Name part of the preset button borders in MultiQuickCanvas
        public const string ButtonText = "MultiQuickButtonBorder";
    }
}
