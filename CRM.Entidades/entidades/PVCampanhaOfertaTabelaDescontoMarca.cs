using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTATABELADESCONTOMARCA")]
    public class PVCampanhaOfertaTabelaDescontoMarca : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTATABELADESCONTOMARCA")]
        public long IDPVCampanhaOfertaTabelaDescontoMarca { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
