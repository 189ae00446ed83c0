/*
 * Declares an empty generic class with no members or behavior.
 */
namespace CRM.DAO.dao
{
    public class Taks<T>
    {
    }
}
