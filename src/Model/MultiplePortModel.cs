/*
 * Two plain data holders made only of auto-properties, with no logic, validation or change
 * notification. Readings are kept as strings, and the status colour as a WPF Brush.
 */
using System;
using System.Windows.Media;

namespace BravoNia.Model
{
    public class MultiplePortModel
    {
        public bool isRead { get; set; }
        public bool isSet { get; set; }
        public String SlaveAddress { get; set; }
        public String RemarksString { get; set; }
        public String Vset { get; set; }
        public String Iset { get; set; }
        public String OutputVoltage { get; set; }
        public String OutputCurrent { get; set; }
        public String OutputPower { get; set; }
        public String InputVoltage { get; set; }
        public String StatusStr { get; set; }
        /// <summary>
        /// Brush comes from System.Windows.Media, so this model depends on the WPF assemblies.
        /// </summary>
        public Brush StatusStrColor { get; set; }
        public String SerialNumber { get; set; }
        public String FirmwareVersion { get; set; }
        public String ProductModelName { get; set; }
        /// <summary>
        /// IsOpen is an int rather than a bool, and no range is enforced here.
        /// </summary>
        public int IsOpen { get; set; }
        public String GridNum { get; set; }
    }
    /// <summary>
    /// This class does not inherit from MultiplePortModel, so the properties they share must be
    /// edited in both classes.
    /// </summary>
    public class MultiplePortModel0
    {
        public bool isRead { get; set; }
        public bool isSet { get; set; }
        public String SlaveAddress { get; set; }
        public String RemarksString { get; set; }
        public String ProductModelName { get; set; }
    }
}
