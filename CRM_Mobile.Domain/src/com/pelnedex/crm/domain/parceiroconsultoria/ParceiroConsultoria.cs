/*
 * Links a partner to a consulting partner, with the partner's name and new/deleted/changed flags;
 * no primary key is declared.
 */
using SQLite;

namespace com.pelnedex.crm.domain.parceiroconsultoria
{
    public class ParceiroConsultoria
    {
        [Column("IDPARCEIROCONSULTORIA")]
        public long idParceiroConsultoria { get; set; }

        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }

        [Column("IDPARCEIROCONSULTOR")]
        public long idParceiroConsultor { get; set; }

        [Column("NOMEPARCEIRO")]
        public string nomeParceiro { get; set; }

        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
