using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TABELAPRECOFRETE")]
    public class TabelaPrecoFrete : SyncEntity
    {
        [Key] [Column("IDTABELAPRECOFRETE")]
        public long IDTabelaPrecoFrete { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("EXIBIRVALORPORTONELADA")]
        public bool ExibirValorPorTonelada { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("SOMENTECLIENTESASSOCIADOS")]
        public bool SomenteClientesAssociados { get; set; }
    }
}
