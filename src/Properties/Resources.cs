namespace BravoNia.Properties
{
    /// <summary>
    /// Strings of the DPS test page: colours, texts, and keys of the language dictionaries.
    /// </summary>
    public static class Resources
    {
        // Colours
        public const string available_background_color = "#FF1BA1E2";
        public const string disavailable_background_color = "#FFC5C5C5";
        public const string disavailable_border_color = "#FFC5C5C5";
        public const string datagrid_foreground_color = "#FF000000";
        public const string manual_border_border_color = "#FF9B9B9B";

        // Texts
        public const string next_line = "\r\n";
        public const string tes_idle = "";
        public const string tes = " ms";
        public const string test_select_one = "001";
        public const string test_end = "000";
        // Part of the stack trace of a send on a port that is not open
        public const string portssend = "SerialPort.Write";

        // Keys of the language dictionaries
        public const string error = "error";
        public const string receive_data = "receive_data";
        public const string round_data_not_double = "round_data_not_double";
        public const string inner_data_not_null = "inner_data_not_null";
        public const string port_state_information4 = "port_state_information4";
        public const string port_not_open = "port_not_open";
        public const string tip_6 = "tip_6";
        public const string tip_11 = "tip_11";
        public const string test_end_data = "test_end_data";
        public const string test_start_data = "test_start_data";
        public const string test_state_data = "test_state_data";
        public const string test_work_data = "test_work_data";
        public const string test_close_data = "test_close_data";
        public const string test_start_continue_data = "test_start_continue_data";
    }
}
