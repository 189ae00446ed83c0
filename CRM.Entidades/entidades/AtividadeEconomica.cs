using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ATIVIDADEECONOMICA")]
    public class AtividadeEconomica : SyncEntity
    {
        [Key] [Column("IDATIVIDADEECONOMICA")]
        public string IDAtividadeEconomica { get; set; }
        [Column("ID")]
        public long Id { get; set; }
        [Column("SOLICITARPROPRIEDADEPARALANCARRECEITA")]
        public int SolicitarPropriedadeParaLancarReceita { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
    }
}
