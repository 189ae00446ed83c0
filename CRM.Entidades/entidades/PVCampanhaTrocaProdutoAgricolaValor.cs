using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHATROCAPRODUTOAGRICOLAVALOR")]
    public class PVCampanhaTrocaProdutoAgricolaValor : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHATROCAPRODUTOAGRICOLAVALOR")]
        public long IDPVCampanhaTrocaProdutoAgricolaValor { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
