using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades.AppProdutor
{
    [Table("APPPRODUTORREGISTROATUALIZAR")]
    public class AppProdutorRegistroAtualizar : SyncEntity
    {
        [Key] [Column("IDAPPPRODUTORREGISTROATUALIZAR")]
        public long IDAppProdutorRegistroAtualizar { get; set; }
    }
}
