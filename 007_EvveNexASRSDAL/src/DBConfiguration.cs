using System.Data.Entity;
using System.Data.Entity.SqlServer;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Code-based EF6 configuration, found by EF because it sits in the context's assembly, so
    /// every host gets it without an entityFramework section in its config file: SQL Server
    /// through System.Data.SqlClient (also under Mono, which has no machine-wide EF registration),
    /// and the manifest token "2008", so that building the model does not have to open a
    /// connection to ask the server for its version.
    /// </summary>
    public class DBConfiguration : DbConfiguration
    {
        public DBConfiguration()
        {
            SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);
            SetManifestTokenResolver(new FixedManifestTokenResolver());
        }

        /// <summary>
        /// Answers "2008" for every connection: SQL Server 2008 or later.
        /// </summary>
        private class FixedManifestTokenResolver : System.Data.Entity.Infrastructure.IManifestTokenResolver
        {
            public string ResolveManifestToken(System.Data.Common.DbConnection connection)
            {
                return "2008";
            }
        }
    }
}
