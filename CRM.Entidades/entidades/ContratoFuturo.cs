using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTRATOFUTURO")]
    public class ContratoFuturo : SyncEntity
    {
        [Key] [Column("IDCONTRATOFUTURO")]
        public long IDContratoFuturo { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDCONTRATO")]
        public long? IDContrato { get; set; }
        [Column("IDFLUXODEATIVIDADE")]
        public long? IDFluxoDeAtividade { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("PERCENTUALTOLERANCIA")]
        public decimal? Percentualtolerancia { get; set; }
        [Column("PRODUTIVIDADEMEDIA")]
        public decimal? ProdutividadeMedia { get; set; }
        [Column("QTDESACAS")]
        public decimal? Qtdesacas { get; set; }
        [Column("STATUS")]
        public int? Status { get; set; }
        [Column("UTILIZAFLUXO")]
        public bool? Utilizafluxo { get; set; }
    }
}
