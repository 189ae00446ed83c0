using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADE")]
    public class Oportunidade : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADE")]
        public long IDOportunidade { get; set; }
        [Column("DESCRICAOCOMSITUACAO")]
        public string DescricaoComSituacao { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL_ETAPA")]
        public long IDOportunidade_Funil_Etapa { get; set; }
        [NotMapped]
        public OportunidadeMotivoNaoFechamento MotivoNaoFechamento { get; set; }
        [Column("NOMEETAPA")]
        public string NomeEtapa { get; set; }
        [Column("SITUACAO")]
        public int Situacao { get; set; }
    }
}
