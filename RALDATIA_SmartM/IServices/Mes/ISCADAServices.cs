using System.Collections.Generic;
using RALDATIA_SmartM.DbModels.Models;

namespace RALDATIA_SmartM.IServices.Mes
{
    /// <summary>
    /// Work-in-process data of the line.
    /// </summary>
    public interface ISCADAServices
    {
        /// <summary>
        /// All WIP rows.
        /// </summary>
        List<tblWipData> GetWipDatas();

        /// <summary>
        /// Deletes the given WIP rows by engine number.
        /// </summary>
        void DeleteWipData(List<tblWipData> wipDatas);
    }
}
