/*
 * Maps one row of the PVEXCECAOTABELAPRECO table onto a SyncEntity subclass through
 * data-annotation attributes, naming the key and every column explicitly. The class only carries
 * data and has no validation or behaviour of its own.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVEXCECAOTABELAPRECO")]
    public class PVExcecaoTabelaPreco : SyncEntity
    {
        [Key] [Column("IDPVEXCECAOTABELAPRECO")]
        public long IDPVExcecaoTabelaPreco { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("CODIGO")]
        public int Codigo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        /// <summary>
        /// Both validity bounds are non-nullable DateTime, so an unset value reads as
        /// DateTime.MinValue, and nothing here checks that the start comes before the end.
        /// </summary>
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime DataHoraInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("EXC")]
        public string Exc { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
