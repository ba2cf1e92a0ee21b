/*
 * Holds the header row of one unloaded pallet. Its ObjectID links every child row, and the
 * services look it up by EngineNumber, SortNr and UnLoadingTimestamp.
 */
using System;

namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// One unloaded engine (pallet); its ObjectID keys every tblRec* child row.
    /// </summary>
    public class tblRecObjects
    {
        /// <summary>
        /// Not inserted. OffLineComfim reads MAX(ObjectID) for the engine number and writes that
        /// value here and into each child row.
        /// </summary>
        public int ObjectID { get; set; }

        public string EngineNumber { get; set; }

        public string EndEngineNumber { get; set; }

        public string SortNr { get; set; }

        public string OrderNumber { get; set; }

        public int ScheduleType { get; set; }

        public int OperationType { get; set; }

        public int IsEngineMark { get; set; }

        public int ShiftId { get; set; }

        public int ReworkTimes { get; set; }

        public bool WorkDoneOK { get; set; }

        public int IsHotTest { get; set; }

        public int DataSource { get; set; }

        public string TLCheck { get; set; }

        /// <summary>
        /// UpdateCheckDmcData rewrites this together with Remark after the DMC check.
        /// </summary>
        public string AllDMC { get; set; }

        public string MiddleBarcode { get; set; }

        public string LongBarcode { get; set; }

        public DateTime? LoadingTimestamp { get; set; }

        /// <summary>
        /// GetTblRecObjects only lists rows whose value falls from the start date 00:00 up to, but
        /// not including, the day after the end date.
        /// </summary>
        public DateTime? UnLoadingTimestamp { get; set; }

        public string Remark { get; set; }
    }
}
