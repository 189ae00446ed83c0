using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FILIAL")]
    public class Filial : SyncEntity
    {
        [Key] [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("CENTRODISTRIBUICAO")]
        public int CentroDistribuicao { get; set; }
        [Column("CHECKED")]
        public bool Checked { get; set; }
        [Column("DMA")]
        public int DMA { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DESCRICAOFILIAL")]
        public string DescricaoFilial { get; set; }
        [Column("DESCRICAOLOCAL")]
        public string DescricaoLocal { get; set; }
        [Column("IDEMPRESA")]
        public long IDEmpresa { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDLOCAL")]
        public long IDLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [NotMapped]
        public Local LocalEntidade { get; set; }
        [Column("NOMEEMPRESA")]
        public string nomeEmpresa { get; set; }
    }
}
