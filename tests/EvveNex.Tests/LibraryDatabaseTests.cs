using System.Data;
using System.Linq;
using EvveNex.ASRS.Business.Base;
using EvveNex.ASRS.Business.Others;
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Repository;
using Xunit;

namespace EvveNex.Tests
{
    /// <summary>The business library's two ways to the database: EF6 (DBContext) and ADO.NET (SqlDBHelp).</summary>
    public class LibraryDatabaseTests
    {
        [Fact]
        public void SettingsComeBackThroughEntityFramework()
        {
            Assert.Equal("50", CommFunction.GetConFig("010001"));
            using (var context = new DBContext())
            {
                var mapping = new GenericRepository<BASE_TypeMapping>(context).Get().Where(m => m.type == "OUT").ToList();
                Assert.Contains(mapping, m => m.WMS_TypeCode == "202");
            }
        }

        [Fact]
        public void ParametersComeBackThroughSqlDBHelp()
        {
            DataTable types = Comm_Sys.GetSysType("WorkType");
            Assert.True(types.Rows.Count > 0);
        }
    }
}
