using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOMAQUINA")]
    public class AvaliacaoMaquina : SyncEntity
    {
        [Key] [Column("IDAVALIACAOMAQUINA")]
        public long IDAvaliacaoMaquina { get; set; }
        [NotMapped]
        public int Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
