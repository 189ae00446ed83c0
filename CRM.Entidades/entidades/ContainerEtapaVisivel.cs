using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTAINERETAPAVISIVEL")]
    public class ContainerEtapaVisivel : SyncEntity
    {
        [Key] [Column("IDCONTAINERETAPAVISIVEL")]
        public long IDContainerEtapaVisivel { get; set; }
    }
}
