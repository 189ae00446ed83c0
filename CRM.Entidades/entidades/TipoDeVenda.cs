using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEVENDA")]
    public class TipoDeVenda : SyncEntity
    {
        [Key] [Column("IDTIPODEVENDA")]
        public long IdTipoDeVenda { get; set; }
        [NotMapped]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public List<long> ListIDClassesHierarquiaInferiores { get; set; }
        [Column("OBRIGATORIEDADE")]
        public ConfiguracaoPedidoMultiSelecao Obrigatoriedade { get; set; }
        public override string ToString() => Descricao;
    }
}
