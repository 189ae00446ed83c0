/*
 * Maps a report header row of company data through sqlite-net Column attributes: name, address
 * parts, CEP, city, UF, state registration, phone and CNPJ, all as strings.
 */
namespace com.pelnedex.crm.domain.pedidovenda
{
    using SQLite;

    public class RelatorioPedidoVendaCabecalho
    {
        [Column("EMPRESA")]
        public string Empresa { get; set; }

        [Column("ENDERECO")]
        public string Endereco { get; set; }

        [Column("BAIRRO")]
        public string Bairro { get; set; }

        /// <summary>
        /// CEP and CNPJ are strings, so leading zeros and any formatting from the query are kept.
        /// </summary>
        [Column("CEP")]
        public string CEP { get; set; }

        [Column("CIDADE")]
        public string Cidade { get; set; }

        [Column("UF")]
        public string UF { get; set; }

        [Column("INSCRICAOESTADUAL")]
        public string InscricaoEstadual { get; set; }

        [Column("TELEFONE")]
        public string Telefone { get; set; }

        [Column("CNPJ")]
        public string CNPJ { get; set; }
    }
}
