using System;

namespace BravoNia.Model
{
    /// <summary>
    /// One preset group of the multi-unit view, saved with XmlSerializer.
    /// </summary>
    public class MultiQuickData
    {
        public String Num { get; set; }
        public String Voltage { get; set; }
        public String Current { get; set; }
    }

    /// <summary>
    /// How many units of one model the multi-unit search has found.
    /// </summary>
    public class MultiProductCategory
    {
        public String ProductType { get; set; }
        public int Num { get; set; }
    }
}
