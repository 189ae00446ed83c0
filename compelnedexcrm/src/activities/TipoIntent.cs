/*
 * Names two intent kinds, telephone and email, valued 0 and 1.
 */
namespace com.pelnedex.crm.activities
{
    public enum TipoIntent
    {
        TELEFONE,
        EMAIL
    }
}
