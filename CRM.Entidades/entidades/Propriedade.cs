using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROPRIEDADE")]
    public class Propriedade : SyncEntity
    {
        [Key] [Column("IDPROPRIEDADE")]
        public long IDPropriedade { get; set; }
        [Column("AREATOTAL")]
        public decimal AreaTotal { get; set; }
        [Column("DATASYNC")]
        public DateTime DataSync { get; set; }
        [Column("ENDERECO")]
        public string Endereco { get; set; }
        [Column("IDCIDADE")]
        public long IDCidade { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [NotMapped]
        public List<object> ListaPlanoSafra { get; set; }
        [NotMapped]
        public List<object> ListaPlantioColheita { get; set; }
        [NotMapped]
        public List<Talhaofisico> ListaTalhaoFisico { get; set; }
        [NotMapped]
        public List<Vistoriarebanholeiteiro> ListaVistoriaRebanhoLeiteiro { get; set; }
        [NotMapped]
        public Local Local { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("POSSEENTIDADE")]
        public string PosseEntidade { get; set; }
        [Column("TELEFONE")]
        public string Telefone { get; set; }
        [Column("TIPOPROPRIEDADE")]
        public string TipoPropriedade { get; set; }
        [NotMapped]
        public UnidadeDeMedida UnidadeDeMedidaEntidade { get; set; }
        [Column("AREATOTAL")]
        public decimal? areaTotal { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("VI_AREACULTIVAVEL")]
        public decimal vi_areaCultivavel { get; set; }
        [Column("VI_IDVINCULOIMOBILIARIO")]
        public string vi_idVinculoImobiliario { get; set; }
    }
}
