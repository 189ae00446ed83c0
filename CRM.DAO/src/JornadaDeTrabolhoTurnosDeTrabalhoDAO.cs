/*
 * Declares an internal class holding only an empty constructor.
 */
namespace CRM.DAO.dao
{
    class JornadaDeTrabolhoTurnosDeTrabalhoDAO
    {

        public JornadaDeTrabolhoTurnosDeTrabalhoDAO()
        {
        }
    }
}
