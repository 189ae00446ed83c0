using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PULVERIZACAONOVA")]
    public class PulverizacaoNova : SyncEntity
    {
        [Key] [Column("IDPULVERIZACAONOVA")]
        public long IDPulverizacaoNova { get; set; }
        /// <summary>The spraying's products, edited with it.</summary>
        [NotMapped]
        public List<PulverizacaoNovaProduto> ListaPulverizacaoNovaProdutos { get; set; } = new List<PulverizacaoNovaProduto>();
        /// <summary>The spraying's signatures, one for each signature kind.</summary>
        [NotMapped]
        public List<PulverizacaoNovaAssinatura> ListAssinaturas { get; set; } = new List<PulverizacaoNovaAssinatura>();
        [Column("BICOUTILIZADO")]
        public string Bicoutilizado { get; set; }
        [NotMapped]
        public Cultura CulturaEntidade { get; set; }
        [Column("DATAFIM")]
        public DateTime? DataFim { get; set; }
        [Column("DATAINICIO")]
        public DateTime? DataInicio { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDESTAGIO")]
        public long? IDEstagio { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [Column("IDVARIEDADE")]
        public long? IDVariedade { get; set; }
        [Column("NUMERODEPLANTAS")]
        public string NumeroDePlantas { get; set; }
        [Column("PORTEPLANTA")]
        public string Porteplanta { get; set; }
        [NotMapped]
        public Propriedade PropriedadeEntidade { get; set; }
        [Column("UMIDADERELATIVAAR")]
        public string Umidaderelativaar { get; set; }
        [NotMapped]
        public Variedade VariedadeEntidade { get; set; }
        [Column("VELOCIDADEVENTO")]
        public string Velocidadevento { get; set; }
        [Column("VOLUME")]
        public decimal? Volume { get; set; }
    }
}
