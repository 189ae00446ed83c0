/*
 * Links a partner to a client partner by id and keeps the client's name; the novo, excluido and
 * alterado flags have no Column attribute and default to false.
 */
using SQLite;

namespace com.pelnedex.crm.domain.parceirocanal
{
    public class ParceiroCanal
    {
        [Column("IDPARCEIROCANAL")]
        public long idParceiroCanal { get; set; }
        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }
        [Column("IDPARCEIROCLIENTE")]
        public long idParceiroCliente { get; set; }
        [Column("NOMECLIENTE")]
        public string nomeCliente { get; set; }

        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
