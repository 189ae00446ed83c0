using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("METAPORINDICADORMETRICAPERFIL")]
    public class MetaPorIndicadorMetricaPerfil : SyncEntity
    {
        [Key] [Column("IDMETAPORINDICADORMETRICAPERFIL")]
        public long IDMetaPorIndicadorMetricaPerfil { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDMETAPORINDICADORMETRICA")]
        public long? IDMetaPorIndicadorMetrica { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("IDPERFILACESSOMOVEL")]
        public long? Idperfilacessomovel { get; set; }
        [Column("MIMP")]
        public string Mimp { get; set; }
        [Column("TIPOMETA")]
        public int? TipoMeta { get; set; }
    }
}
