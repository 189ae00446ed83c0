using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ORDEMCARREGAMENTO")]
    public class OrdemCarregamento : SyncEntity
    {
        [Key] [Column("IDORDEMCARREGAMENTO")]
        public long IDOrdemCarregamento { get; set; }
        [Column("CODIGO")]
        public int Codigo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAOTRANSPORTADORA")]
        public string DescricaoTransportadora { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        /// <summary>The orders of the loading order, when loaded.</summary>
        [NotMapped]
        public System.Collections.Generic.List<OrdemCarregamentoPedido> ListaOrdemCarregamentoPedido { get; set; }
        [NotMapped]
        public Parceiro ParceiroEntidade { get; set; }
        [NotMapped]
        public bool SomenteLeitura { get; set; }
        [Column("STATUS")]
        public OrdemCarregamentoStatus Status { get; set; }
        [Column("TIPOORDEMCARREGAMENTO")]
        public TipoOrdemCarregamento TipoOrdemCarregamento { get; set; }
    }
}
