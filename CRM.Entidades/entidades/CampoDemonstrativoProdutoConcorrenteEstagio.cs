using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO")]
    public class CampoDemonstrativoProdutoConcorrenteEstagio : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO")]
        public long IDCampoDemonstrativoProdutoConcorrenteEstagio { get; set; }
    }
}
