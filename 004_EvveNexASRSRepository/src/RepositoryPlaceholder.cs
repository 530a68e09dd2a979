/*
 * Declares an empty public class in the repository namespace, with no members or behavior.
 */
using System.Linq.Expressions;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.Entity.Infrastructure;
using EvveNex.ASRS.DAL;
using System.Data.SqlClient;

namespace EvveNex.ASRS.Repository
{
    public class RepositoryPlaceholder
    {
    }
}
