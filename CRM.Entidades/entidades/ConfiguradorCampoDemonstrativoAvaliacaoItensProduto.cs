using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO")]
    public class ConfiguradorCampoDemonstrativoAvaliacaoItensProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO")]
        public long IDConfiguradorCampoDemonstrativoAvaliacaoItensProduto { get; set; }
    }
}
