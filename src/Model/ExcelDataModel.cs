using System;

namespace BravoNia.Model
{
    /// <summary>
    /// One reading of the RD window, written as a row of the Excel export.
    /// </summary>
    public class ExcelDataModel
    {
        public int ReadNum { get; set; }
        public String OutVoltage { get; set; }
        public String OutCurrent { get; set; }
        public String OutAh { get; set; }
        public String OutWh { get; set; }
        public String ReadTime { get; set; }
    }

    /// <summary>
    /// One reading of the DPS window, written as a row of the Excel export.
    /// </summary>
    public class ExcelDataModelDPS
    {
        public int ReadNum { get; set; }
        public String OutVoltage { get; set; }
        public String OutCurrent { get; set; }
        public String ReadTime { get; set; }
    }
}
