using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("METAPORINDICADOR")]
    public class MetaPorIndicador : SyncEntity
    {
        [Key] [Column("IDMETAPORINDICADOR")]
        public long IDMetaPorIndicador { get; set; }
        [Column("DADOSDAMETA")]
        public decimal DadosDaMeta { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("FILIALVIGENTE")]
        public bool FilialVigente { get; set; }
        [Column("IDFILIAL")]
        public string IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("PLANEJAMENTO")]
        public string Planejamento { get; set; }
    }
}
