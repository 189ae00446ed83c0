/*
 * Two context kinds, Web and Smart, with implicit values 0 and 1.
 */
namespace CRM.DAO.contexto
{
    public enum TipoContexto
    {
        Web,
        Smart,
    }
}
