/*
 * Maps one ParceiroSocio row linked to a partner by IDPARCEIRO: name, CPF or CNPJ text, cargo,
 * participation, and entry and exit dates.
 */
using System;

using SQLite;

namespace com.pelnedex.crm.domain.parceirosocio
{
    public class ParceiroSocio
    {
        [Column("IDPARCEIROSOCIO")]
        public long idParceiroSocio { get; set; }

        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }

        [Column("NOME")]
        public string nome { get; set; }

        [Column("CPFCNPJ")]
        public string cpfCnpj { get; set; }

        [Column("CARGO")]
        public string cargo { get; set; }

        /// <summary>
        /// dataEntrada is non-nullable and reads DateTime.MinValue when unset, while DataSaida is
        /// nullable.
        /// </summary>
        [Column("DATAENTRADA")]
        public DateTime dataEntrada { get; set; }

        [Column("PARTICIPACAO")]
        public decimal participacao { get; set; }

        /// <summary>
        /// A long here, whereas Parceiro.tipoPessoa is decimal?, so comparing the two needs a
        /// conversion.
        /// </summary>
        [Column("IDTIPOPESSOA")]
        public long idTipoPessoa { get; set; }

        [Column("DATASAIDA")]
        public DateTime? DataSaida { get; set; }

        [Column("PESSOAPOLITICAMENTEEXPOSTA")]
        public decimal? PessoaPoliticamenteExposta { get; set; }

        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
