using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOPRODUTOESTAGIO")]
    public class CampoDemonstrativoProdutoEstagio : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOPRODUTOESTAGIO")]
        public long IDCampoDemonstrativoProdutoEstagio { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
