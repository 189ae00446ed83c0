using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEATENDIMENTO")]
    public class TipoDeAtendimento : SyncEntity
    {
        [Key] [Column("IDTIPODEATENDIMENTO")]
        public long IDTipoDeAtendimento { get; set; }
        [Column("ADICIONATODOSOSPLANOSDASAFRANOVOPEDIDO")]
        public string AdicionaTodosOsPlanosDaSafraNovoPedido { get; set; }
        [Column("CONSIGNADO")]
        public bool Consignado { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
