using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>A group of maps of a business group (ContainerBuscaGrupoXCulturaXMapasDAO's search).</summary>
    [Table("MAPAGRUPO")]
    public class MapaGrupo : SyncEntity
    {
        [Key] [Column("IDMAPAGRUPO")]
        public long IDMapaGrupo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
    }
}
