using System;
using SQLite;

namespace com.pelnedex.crm.domain.atendimento
{
    /// <summary>
    /// Opportunity whose agenda alert is due, with its partner and place.
    /// </summary>
    public class ConfigOportunidadeAlertaAgenda
    {
        [Column("IDOPORTUNIDADE")]
        public long? IdOportunidade { get; set; }

        [Column("OPORTUNIDADE")]
        public string Oportunidade { get; set; }

        [Column("IDPARCEIRO")]
        public long? IdParceiro { get; set; }

        [Column("PARCEIRO")]
        public string Parceiro { get; set; }

        [Column("IDLOCAL")]
        public long? IdLocal { get; set; }

        [Column("LOCAL")]
        public string Local { get; set; }

        [Column("ENDERECO")]
        public string Endereco { get; set; }

        [Column("IDFILIAL")]
        public long? IdFilial { get; set; }

        [Column("FILIAL")]
        public string Filial { get; set; }

        [Column("DATAINICIO")]
        public DateTime? DataInicio { get; set; }

        [Column("HORARIOINICIO")]
        public string HorarioInicio { get; set; }

        [Column("VALORPARAMETRO")]
        public string ValorParametro { get; set; }
    }
}
