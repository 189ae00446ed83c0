using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VISTORIAREBANHOLEITEIRO")]
    public class Vistoriarebanholeiteiro : SyncEntity
    {
        [Key] [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [NotMapped]
        public string Descricao_TipoAnimal { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }
        [Column("IDSISTEMAPRODUCAO")]
        public long? IdSistemaProducao { get; set; }
        [NotMapped]
        public string N_Animais { get; set; }
        [Column("PESOUNIDADEANIMAL")]
        public decimal? PesoUnidadeAnimal { get; set; }
        [NotMapped]
        public decimal Peso_Total { get; set; }
        [Column("IDTIPOANIMAL")]
        public long? IDTipoAnimal { get; set; }
    }
}
