using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAPSSTATICAPIIMAGEM")]
    public class MapsStaticApiImagem : SyncEntity
    {
        [Key] [Column("IDMAPSSTATICAPIIMAGEM")]
        public long IdMapsStaticApiImagem { get; set; }
        [Column("HASHURL")]
        public bool HashUrl { get; set; }
        [Column("IDORIGEM")]
        public long IdOrigem { get; set; }
        [Column("IMAGEM")]
        public string Imagem { get; set; }
        [Column("TIPOORIGEMMAPA")]
        public int TipoOrigemMapa { get; set; }
    }
}
