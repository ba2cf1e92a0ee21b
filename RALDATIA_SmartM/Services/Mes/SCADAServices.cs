using System.Collections.Generic;
using System.Linq;
using Dapper;
using RALDATIA_SmartM.Commons;
using RALDATIA_SmartM.DbModels.Models;
using RALDATIA_SmartM.IServices.Mes;

namespace RALDATIA_SmartM.Services.Mes
{
    /// <summary>
    /// WIP data in OrderDb.
    /// </summary>
    public class SCADAServices : ISCADAServices
    {
        /// <summary>
        /// All WIP rows.
        /// </summary>
        public List<tblWipData> GetWipDatas()
        {
            using (var connection = Db.Open("OrderDb", Common.SqlOrderConnStr))
            {
                return connection.Query<tblWipData>("SELECT EngineNumber FROM tblWipData").ToList();
            }
        }

        /// <summary>
        /// Deletes the given WIP rows by engine number.
        /// </summary>
        public void DeleteWipData(List<tblWipData> wipDatas)
        {
            using (var connection = Db.Open("OrderDb", Common.SqlOrderConnStr))
            {
                connection.Execute("DELETE FROM tblWipData WHERE EngineNumber = @EngineNumber", wipDatas ?? new List<tblWipData>());
            }
        }
    }
}
