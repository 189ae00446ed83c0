/*
 * Maps a row of the CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO table onto an object through
 * data-annotation attributes, with each property bound to the column its attribute names and the
 * class deriving from SyncEntity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO")]
    public class CampoDemonstrativoAutorizacaoFechamento : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO")]
        public long IDCampoDemonstrativoAutorizacaoFechamento { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        /// <summary>
        /// IDCampoDemonstrativo and Situacao are nullable, so their columns may hold NULL, unlike
        /// the registration timestamp and user id.
        /// </summary>
        [Column("IDCAMPODEMONSTRATIVO")]
        public long? IDCampoDemonstrativo { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
