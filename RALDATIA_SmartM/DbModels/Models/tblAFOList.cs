using System.Collections.Generic;

namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// One AFO (station) of the line; AfoStatus and AfoJobStatus are not stored.
    /// </summary>
    public class tblAFOList
    {
        public int AFOID { get; set; }

        public string AFOType { get; set; }

        public string AFOStation { get; set; }

        public List<bool> AfoStatus { get; set; }

        public List<bool> AfoJobStatus { get; set; }
    }
}
