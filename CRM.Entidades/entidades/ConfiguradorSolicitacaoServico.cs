using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLICITACAOSERVICO")]
    public class ConfiguradorSolicitacaoServico : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLICITACAOSERVICO")]
        public long IDConfiguradorSolicitacaoServico { get; set; }
        [Column("MAQUINAPARADA")]
        public string MaquinaParada { get; set; }
    }
}
