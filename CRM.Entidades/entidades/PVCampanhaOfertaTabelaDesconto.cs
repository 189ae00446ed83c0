using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTATABELADESCONTO")]
    public class PVCampanhaOfertaTabelaDesconto : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTATABELADESCONTO")]
        public long IDPVCampanhaOfertaTabelaDesconto { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
