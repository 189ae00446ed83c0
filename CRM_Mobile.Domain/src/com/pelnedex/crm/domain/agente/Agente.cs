using System;
using SQLite;

namespace com.pelnedex.crm.domain.agente
{
    /// <summary>
    /// Commercial agent (AGENTE) that can take part in a sale; Participacao is the share set on an
    /// order, not a column.
    /// </summary>
    [Table("AGENTE")]
    public class Agente
    {
        [PrimaryKey, Column("IDAGENTE")]
        public long idAgente { get; set; }

        [Column("TELEFONE")]
        public string telefone { get; set; }

        [Column("TELEFONE2")]
        public string telefone2 { get; set; }

        [Column("CELULAR")]
        public string celular { get; set; }

        [Column("CELULAR2")]
        public string celular2 { get; set; }

        [Column("NOME")]
        public string nome { get; set; }

        [Column("EMAIL")]
        public string email { get; set; }

        [Column("EMAIL2")]
        public string email2 { get; set; }

        [Column("DATACADASTRO")]
        public DateTime? dataCadastro { get; set; }

        [Column("ATIVO")]
        public bool ativo { get; set; }

        [Column("CNPJ_CPF")]
        public string cnpj_cpf { get; set; }

        [Column("ENDERECO")]
        public string endereco { get; set; }

        [Column("IDCIDADE")]
        public long? idCidade { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        [Ignore]
        public decimal? Participacao { get; set; }
        public override string ToString() => nome;
    }
}
