using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VINCULOIMOBILIARIO")]
    public class Vinculoimobiliario : SyncEntity
    {
        [Key] [Column("IDVINCULOIMOBILIARIO")]
        public long IDVinculoImobiliario { get; set; }
        [Column("AREACULTIVAVEL")]
        public decimal? AreaCultivavel { get; set; }
        [Column("AREADAP")]
        public decimal? AreaDap { get; set; }
        [Column("AREAPASTAGEM")]
        public decimal? AreaPastagem { get; set; }
        [Column("AREARESERVA")]
        public decimal? AreaReserva { get; set; }
        [Column("AREAIRRIGADA")]
        public decimal? Areairrigada { get; set; }
        [Column("CAPACIDADESILO")]
        public string CapacidadeSilo { get; set; }
        [Column("CAPACIDADETANQUES")]
        public string Capacidadetanques { get; set; }
        [Column("DATACADASTROCROQUI")]
        public DateTime? Datacadastrocroqui { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("FORNECEDORCOMBUSTIVEL")]
        public string Fornecedorcombustivel { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDUNIDADEDEMEDIDA")]
        public long? IDUnidadeDeMedida { get; set; }
        [Column("NUMEROTANQUES")]
        public string Numerotanques { get; set; }
        [NotMapped]
        public Propriedade PropriedadeEntidade { get; set; }
        [Column("TANQUEBOMBEADO")]
        public string Tanquebombeado { get; set; }
        [Column("TANQUEPROPRIO")]
        public string Tanqueproprio { get; set; }
        [Column("VI")]
        public string Vi { get; set; }
        [Column("IDLOCAL")]
        public long idlocal { get; set; }
        [Column("IDPROPRIEDADE")]
        public long idpropriedade { get; set; }
    }
}
