using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHATROCAPRODUTOAGRICOLA")]
    public class PVCampanhaTrocaProdutoAgricola : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHATROCAPRODUTOAGRICOLA")]
        public long IDPVCampanhaTrocaProdutoAgricola { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
