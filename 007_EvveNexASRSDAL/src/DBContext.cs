using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// EF6 context of the WMS database, on the connection string named "connstring". Each entity
    /// maps the table of its own class name, and the database is never created or changed from
    /// here (no initializer).
    /// </summary>
    public class DBContext : DbContext
    {
        static DBContext()
        {
            Database.SetInitializer<DBContext>(null);
        }

        public DBContext()
            : base("name=connstring")
        {
        }

        public DbSet<SYS_CONFIG> SYS_CONFIG { get; set; }
        public DbSet<BASE_TypeMapping> BASE_TypeMapping { get; set; }
        public DbSet<Base_Interface_RunTime> Base_Interface_RunTime { get; set; }
        public DbSet<BASE_CLIENT> BASE_CLIENT { get; set; }
        public DbSet<BASE_PART> BASE_PART { get; set; }
        public DbSet<TEMP_STOCK_CHECK> TEMP_STOCK_CHECK { get; set; }
        public DbSet<INASN> INASN { get; set; }
        public DbSet<INASN_D> INASN_D { get; set; }
        public DbSet<OUTASN> OUTASN { get; set; }
        public DbSet<OUTASN_D> OUTASN_D { get; set; }
        public DbSet<BASE_DOCUREASON> BASE_DOCUREASON { get; set; }
        public DbSet<BASE_SENDEMAIL> BASE_SENDEMAIL { get; set; }
        public DbSet<BASE_SENDEMAILPELON> BASE_SENDEMAILPELON { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Table names are the class names as they are, not pluralised.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();

            // Entities that the code reaches only through Set<T>() (GenericRepository) and so
            // have no DbSet property above.
            modelBuilder.Entity<BASE_CARGOSPACE>();
            modelBuilder.Entity<BASE_AREA>();
            modelBuilder.Entity<BASE_PART_AREA>();
            modelBuilder.Entity<BASE_PART_CARGOSPACE>();
            modelBuilder.Entity<TEMP_BASE_PART_CARGOSPACE>();
            modelBuilder.Entity<CHECKERRORMSG>();
            modelBuilder.Entity<STOCK_CHECKBILL_D>();
            modelBuilder.Entity<ALLOCATE_D>();
        }
    }
}
