using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ESCOAMENTOPARCEIRO")]
    public class EscoamentoParceiro : SyncEntity
    {
        [Key] [Column("IDESCOAMENTOPARCEIRO")]
        public long IDEscoamentoParceiro { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("CUSTOMERSHARE")]
        public decimal? CustomerShare { get; set; }
        [Column("DATAFINALIZADO")]
        public DateTime? DataFinalizado { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAINICIO")]
        public DateTime DataHoraInicio { get; set; }
        [Column("DATAHORATERMINO")]
        public DateTime? DataHoraTermino { get; set; }
        [Column("IDFILIALCADASTRO")]
        public long IDFilialCadastro { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [Column("IDPARCEIROCANAL")]
        public long? IDParceiroCanal { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [Column("IDSAFRA")]
        public long IDSafra { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("OBSERVACAOPARCEIRO")]
        public string ObservacaoParceiro { get; set; }
        [NotMapped]
        public ParceiroCanal ParceiroCanalEntidade { get; set; }
        [NotMapped]
        public Parceiro ParceiroEntidade { get; set; }
        [Column("POTENCIAL")]
        public decimal? Potencial { get; set; }
        [NotMapped]
        public List<EscoamentoProduto> Produtos { get; set; } = new List<EscoamentoProduto>();
        [NotMapped]
        public Propriedade PropriedadeEntidade { get; set; }
        [Column("QUANTIDADECUSTOMERSHARE")]
        public decimal? QuantidadeCustomerShare { get; set; }
        [Column("QUANTIDADEESCOADA")]
        public decimal QuantidadeEscoada { get; set; }
        [Column("QUANTIDADEPOTENCIAL")]
        public decimal QuantidadePotencial { get; set; }
        [NotMapped]
        public Safra SafraEntidade { get; set; }
        [Column("STATUS")]
        public EscoamentoParceitoStatus Status { get; set; }
        [Column("VALORESCOADO")]
        public decimal? ValorEscoado { get; set; }
        [Column("VENDADIRETA")]
        public bool VendaDireta { get; set; }
        /// <summary>ESCOAMENTOPARCEIRO.STATUS; the partner's open ones are 1 (EscoamentoParceiroDAO).</summary>
        public enum EnumStatusEscoamento
        {
            Aberto = 1,
            Finalizado = 2,
            Cancelado = 3
        }
    }
}
