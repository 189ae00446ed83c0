using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOALTERACAOUSUARIOHISTORICO")]
    public class CampoDemonstrativoAlteracaoUsuarioHistorico : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOALTERACAOUSUARIOHISTORICO")]
        public long IDCampoDemonstrativoAlteracaoUsuarioHistorico { get; set; }
    }
}
