using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPORESTRICAOLOCALPARCEIRO")]
    public class TipoRestricaoLocalParceiro : SyncEntity
    {
        [Key] [Column("IDTIPORESTRICAOLOCALPARCEIRO")]
        public long IDTipoRestricaoLocalParceiro { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
