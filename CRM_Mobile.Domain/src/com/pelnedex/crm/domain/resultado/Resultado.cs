/*
 * Holds one text column, RESULTADO, from a SQLite query result.
 */
using SQLite;


namespace com.pelnedex.crm.domain.resultado
{
    public class Resultado
    {
        [SQLite.Column("RESULTADO")]
        public string resultado { get; set; }
    }
}
