/*
 * Maps a bank row with code, description, trade name and a nullable active flag. ToString joins
 * code and description, so codigo 001 and descricao Banco give 001 - Banco.
 */
using SQLite;

namespace com.pelnedex.crm.domain.banco
{
    public class BancoCooperativa
    {
        [Column("IDBANCOCOOPERATIVA")]
        public long idBancoCooperativa { get; set; }
        [Column("CODIGO")]
        public string codigo { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }

        /// <summary>
        /// An ignored alias that reads and writes the same descricao value.
        /// </summary>
        [Ignore]
        public string Descricao { get { return descricao; } set { descricao = value; } }
        [Column("NOMEFANTASIA")]
        public string nomeFantasia { get; set; }
        [Column("ATIVO")]
        public bool? ativo { get; set; }

        public override string ToString()
        {
            return this.codigo + " - " + this.descricao;
        }
    }
}
