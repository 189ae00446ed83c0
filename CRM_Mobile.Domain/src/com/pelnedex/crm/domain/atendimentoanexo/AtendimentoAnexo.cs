/*
 * Maps one attachment row: a blob tied by IDATENDIMENTO to a visit, with a nullable decimal
 * ASSINADO value beside it.
 */
using SQLite;

namespace com.pelnedex.crm.domain.atendimentoanexo
{
    public class AtendimentoAnexo
    {
        [PrimaryKey, Column("IDATENDIMENTOANEXO")]
        public long idAtendimentoAnexo { get; set; }
        [Column("IDATENDIMENTO")]
        public long idAtendimento { get; set; }
        [Column("ANEXO")]
        public byte[] anexo { get; set; }
        [Column("ASSINADO")]
        public decimal? assinado { get; set; }
    }
}
