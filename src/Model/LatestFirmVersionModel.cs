using System;

namespace BravoNia.Model
{
    /// <summary>
    /// The newest firmware or software version, read with JavaScriptSerializer from the update JSON.
    /// </summary>
    public class LatestFirmVersionModel
    {
        public String Version { get; set; }
        public String UpdateContent { get; set; }
        public String DownloadUri { get; set; }
    }
}
