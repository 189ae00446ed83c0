using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA")]
    public class CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA")]
        public long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
    }
}
