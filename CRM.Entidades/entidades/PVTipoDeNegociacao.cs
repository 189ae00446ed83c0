using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTIPODENEGOCIACAO")]
    public class PVTipoDeNegociacao : SyncEntity
    {
        [Key] [Column("IDPVTIPODENEGOCIACAO")]
        public long IDPVTipoDeNegociacao { get; set; }
        [Column("CATEGORIA")]
        public decimal Categoria { get; set; }
        [Column("CATEGORIAMAQUINARIOS")]
        public bool CategoriaMaquinarios { get; set; }
        [NotMapped]
        public PVConfiguradorTipoNegociacao ConfiguradorTipoNegociacao { get; set; }
        [Column("COTACAOMANUALDOPEDIDO")]
        public decimal CotacaoManualDoPedido { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("NAOPERMITIRCOMPRASAVISTAPFPARCEIRO")]
        public bool NaoPermitirComprasAVistaPFParceiro { get; set; }
        [Column("PVCAMBIOECOMISSAO")]
        public string PVCambioEComissao { get; set; }
        [Column("RECALCULAPARCELA")]
        public bool RecalculaParcela { get; set; }
        [Column("TROCA")]
        public bool Troca { get; set; }
    }
}
