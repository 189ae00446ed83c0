using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEFUNIL")]
    public class OportunidadeFunil : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEFUNIL")]
        public long IDOportunidadeFunil { get; set; }
        [Column("LISTAETAPAS")]
        public string ListaEtapas { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL")]
        public long idoportunidade_funil { get; set; }
    }
}
