using System;
using SQLite;

namespace com.pelnedex.crm.domain.despesaanexo
{
    /// <summary>
    /// Picture attached to a travel expense; imagemReferencia and the flags are screen state.
    /// </summary>
    [Table("DESPESAANEXO")]
    public class DespesaAnexo
    {
        [PrimaryKey, Column("IDDESPESAANEXO")]
        public long idDespesaAnexo { get; set; }

        [Column("IDDESPESAVIAGEM")]
        public long? idDespesaViagem { get; set; }

        [Column("IMAGEM")]
        public byte[] imagem { get; set; }

        [Column("IMAGEMNOME")]
        public string imagemNome { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        [Column("DATACADASTRO")]
        public DateTime? dataCadastro { get; set; }

        [Ignore]
        public string imagemReferencia { get; set; }

        [Ignore]
        public bool novo { get; set; }

        [Ignore]
        public bool alterado { get; set; }

        [Ignore]
        public bool excluido { get; set; }
    }
}
