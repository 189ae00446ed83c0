using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>A kind of map (ContainerBuscaTipoMapaDAO's search).</summary>
    [Table("TIPOMAPA")]
    public class TipoMapa : SyncEntity
    {
        [Key] [Column("IDTIPOMAPA")]
        public long IDTipoMapa { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
