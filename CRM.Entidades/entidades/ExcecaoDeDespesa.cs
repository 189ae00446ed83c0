using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EXCECAODEDESPESA")]
    public class ExcecaoDeDespesa : SyncEntity
    {
        [Key] [Column("IDEXCECAODEDESPESA")]
        public long IDExcecaoDeDespesa { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDDESPESA")]
        public long? IDDespesa { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
