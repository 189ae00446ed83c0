/*
 * Maps one country row to SQLite columns through sqlite-net attributes, and no property is marked
 * as the primary key.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.domain
{
    public class Pais
    {
        [SQLite.Column("IDPAIS")]
        public long idpais { get; set; }

        [SQLite.Column("idgrupoempresarial")]
        public long? idgrupoempresarial { get; set; }

        [SQLite.Column("SIGLA")]
        public string Sigla { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }

        [SQLite.Column("NACIONALIDADE")]
        public string Nacionalidade { get; set; }

        [SQLite.Column("ATIVO")]
        public decimal Ativo { get; set; }

        /// <summary>
        /// Returns Nacionalidade rather than Descricao, so that is what shows when the object is
        /// rendered as text.
        /// </summary>
        public override string ToString()
        {
            return Nacionalidade;
        }

    }
}
