using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTAPRODUTOSUPERIORCOMPLEMENTAR")]
    public class PVCampanhaOfertaProdutoSuperiorComplementar : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTAPRODUTOSUPERIORCOMPLEMENTAR")]
        public long IDPVCampanhaOfertaProdutoSuperiorComplementar { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
