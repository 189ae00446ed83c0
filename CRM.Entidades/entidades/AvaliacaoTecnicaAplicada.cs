using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOTECNICAAPLICADA")]
    public class AvaliacaoTecnicaAplicada : SyncEntity
    {
        [Key] [Column("IDAVALIACAOTECNICAAPLICADA")]
        public long IDAvaliacaoTecnicaAplicada { get; set; }
        [Column("DATAAVALIACAO")]
        public DateTime? DataAvaliacao { get; set; }
        [Column("IDAVALIACAOMAQUINAAPLICADA")]
        public long? IDAvaliacaoMaquinaAplicada { get; set; }
        [Column("USUARIOAVALIADOR")]
        public string UsuarioAvaliador { get; set; }
    }
}
