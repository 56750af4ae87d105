using System;

namespace BravoNia.Model
{
    /// <summary>
    /// One step of the test table: saved with XmlSerializer and shown in the test DataGrid.
    /// </summary>
    public class TestDataModel
    {
        public String Num { get; set; }
        public String Voltage { get; set; }
        public String Current { get; set; }
        public String Delayed { get; set; }
        public String State { get; set; }
    }
}
