using System;

namespace BravoNia.Model
{
    /// <summary>
    /// One supply model from the product file: the code the unit reports, its decimal places and
    /// its voltage and current range.
    /// </summary>
    public class ProductModel
    {
        public String displayValue { get; set; }
        public String name { get; set; }
        /// <summary>
        /// Model codes of a type, matched by substring in the multi-unit search.
        /// </summary>
        public String model { get; set; }
        /// <summary>
        /// The model code an RD unit reports in register 0.
        /// </summary>
        public String modelNumber { get; set; }
        /// <summary>
        /// The model code a DPS unit reports in its first read.
        /// </summary>
        public String headerData { get; set; }
        public int currentDecimal { get; set; }
        public int voltageDecimal { get; set; }
        public int powerDecimal { get; set; }
        public double maxCurrentValue { get; set; }
        public double minCurrentValue { get; set; }
        public double maxVoltageValue { get; set; }
        public double minVoltageValue { get; set; }
    }
}
