using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTATABELADESCONTOPARCEIROTOP")]
    public class PVCampanhaOfertaTabelaDescontoParceiroTop : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTATABELADESCONTOPARCEIROTOP")]
        public long IDPVCampanhaOfertaTabelaDescontoParceiroTop { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
