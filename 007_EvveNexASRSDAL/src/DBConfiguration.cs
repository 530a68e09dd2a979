using System.Data.Entity;
using System.Data.Entity.SqlServer;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Code-based EF6 configuration, found by EF because it sits in the context's assembly, so
    /// every host gets it without an entityFramework section in its config file: SQL Server
    /// through System.Data.SqlClient (also under Mono, which has no machine-wide EF registration).
    /// </summary>
    public class DBConfiguration : DbConfiguration
    {
        public DBConfiguration()
        {
            SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);
        }
    }
}
