using System;
using System.Collections.Generic;
using RALDATIA_SmartM.DbModels.Models;
using RALDATIA_SmartM.IServices.Mes;

namespace RALDATIA_SmartM.Services.Mes
{
    /// <summary>
    /// WIP data in OrderDb.
    /// </summary>
    public class SCADAServices : ISCADAServices
    {
        public List<tblWipData> GetWipDatas()
        {
            throw new NotImplementedException();
        }

        public void DeleteWipData(List<tblWipData> wipDatas)
        {
            throw new NotImplementedException();
        }
    }
}
