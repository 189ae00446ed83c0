using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLECARREGAMENTO")]
    public class ControleCarregamento : SyncEntity
    {
        [Key] [Column("IDCONTROLECARREGAMENTO")]
        public long IDControleCarregamento { get; set; }
        [Column("CODIGO")]
        public long Codigo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
    }
}
