using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOPONTO")]
    public class Usuarioponto : SyncEntity
    {
        [Key] [Column("IDUSUARIOPONTO")]
        public long IDUsuarioponto { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("MODELO")]
        public string Modelo { get; set; }
        [Column("PERMITIRLOCALIZACAOOTEMPOTODO")]
        public string Permitirlocalizacaootempotodo { get; set; }
        [Column("PLATAFORMA")]
        public string Plataforma { get; set; }
        [Column("STATUSGPS")]
        public int? Statusgps { get; set; }
        [Column("UP")]
        public string Up { get; set; }
        [Column("VERSAO")]
        public string Versao { get; set; }
        [Column("VERSAOSO")]
        public string Versaoso { get; set; }
    }
}
