using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("INFORMACOESPRODUTOINTEGRADO")]
    public class InformacoesProdutoIntegrado : SyncEntity
    {
        [Key] [Column("IDINFORMACOESPRODUTOINTEGRADO")]
        public long IDInformacoesProdutoIntegrado { get; set; }
        [Column("INFORMACOESPRODUTO")]
        public string InformacoesProduto { get; set; }
    }
}
