using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REBANHOLEITEIROHISTORICO")]
    public class RebanhoLeiteiroHistorico : SyncEntity
    {
        [Key] [Column("IDREBANHOLEITEIROHISTORICO")]
        public long IdRebanhoLeiteiroHistorico { get; set; }
        [Column("DATAHISTORICO")]
        public DateTime DataHistorico { get; set; }
        [Column("DATALEVANTAMENTO")]
        public DateTime DataLevantamento { get; set; }
        [NotMapped]
        public string Descricao_CategoriaAnimal { get; set; }
        [NotMapped]
        public string Descricao_Raca { get; set; }
        [NotMapped]
        public string Descricao_Talhao { get; set; }
        [Column("IDCATEGORIAANIMAL")]
        public long IdCategoriaAnimal { get; set; }
        [Column("IDRACA")]
        public long IdRaca { get; set; }
        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IdVistoriaRebanhoLeiteiro { get; set; }
        [NotMapped]
        public bool MostraSeparadorData { get; set; }
        [Column("NUMEROANIMAIS")]
        public decimal NumeroAnimais { get; set; }
        [Column("SITUACAO")]
        public RebanhoLeiteiroHistoricoSituacao Situacao { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? idTalhaoFisico { get; set; }
    }
}
