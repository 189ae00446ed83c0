using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOCOMERCIALAPLICADA")]
    public class AvaliacaoComercialAplicada : SyncEntity
    {
        [Key] [Column("IDAVALIACAOCOMERCIALAPLICADA")]
        public long IDAvaliacaoComercialAplicada { get; set; }
        [Column("DATAAVALIACAO")]
        public DateTime? DataAvaliacao { get; set; }
        [Column("IDAVALIACAOMAQUINAAPLICADA")]
        public long? IDAvaliacaoMaquinaAplicada { get; set; }
        [Column("IDUSUARIOAVALIADOR")]
        public long IDUsuarioAvaliador { get; set; }
    }
}
