using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PREPLANTIO")]
    public class PrePlantio : SyncEntity
    {
        [Key] [Column("IDPREPLANTIO")]
        public long IDPrePlantio { get; set; }
        [Column("DATAAPLICACAO")]
        public DateTime? DataAplicacao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDATENDIMENTO")]
        public long IDAtendimento { get; set; }
        [Column("IDCULTURAANTERIOR")]
        public long IDCulturaAnterior { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
    }
}
