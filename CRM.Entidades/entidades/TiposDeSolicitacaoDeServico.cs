using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOSDESOLICITACAODESERVICO")]
    public class TiposDeSolicitacaoDeServico : SyncEntity
    {
        [Key] [Column("IDTIPOSDESOLICITACAODESERVICO")]
        public long IDTiposDeSolicitacaoDeServico { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
